/*
 * Saves an edited stock image. SaveImageAsync can watermark the incoming picture and build a
 * thumbnail, then posts both to the add endpoint or the update endpoint, choosing update when Data
 * already has an http URL. After posting it asks Parent to reload its images, shows a toast and
 * navigates back. Parent, Data, WatermarkUrl and IsNeedThumbnail must be set before a save.
 */
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;
using MonkeyCache.FileStore;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.ViewModels
{
	public class EditStockImagePageViewModel : PageViewModelBase
	{
		#region PUBLIC PROPERTIES
		#region Parent
		private StockImagePageViewModel _parent;
		/// <summary>
		/// Must be set before SaveImageAsync, which calls LoadStockImage on it after the posts.
		/// </summary>
		public StockImagePageViewModel Parent
		{
			get => _parent;
			set => SetProperty(ref _parent, value);
		}
		#endregion

		#region Is Need Thumbnail
		private bool _isNeedThumbnail;
		public bool IsNeedThumbnail
		{
			get => _isNeedThumbnail;
			set => SetProperty(ref _isNeedThumbnail, value);
		}
		#endregion

		#region Watermark Url
		private string _watermarkUrl = string.Empty;
		public string WatermarkUrl
		{
			get => _watermarkUrl;
			set => SetProperty(ref _watermarkUrl, value);
		}
		#endregion

		#region Data
		private ItemImagesOutputModel _data = new ItemImagesOutputModel();
		public ItemImagesOutputModel Data
		{
			get => _data;
			set => SetProperty(ref _data, value);
		}
		#endregion

		#endregion

		#region COMMANDS
		public System.Windows.Input.ICommand CancelCommand { get; private set; }
		#endregion

		#region VARIABLES
		/// <summary>
		/// Emptied and refilled by SaveImageAsync on each save, so a second save on the same
		/// instance replaces what is already in these streams.
		/// </summary>
		public Stream EditedImageStream = new MemoryStream();
		public Stream ThumbnailImageStream = new MemoryStream();
		#endregion

		#region CONSTRUCTORS
		public EditStockImagePageViewModel()
		{
			InitCommands();
		}
		#endregion

		#region PRIVATE METHODS
		private void InitCommands()
		{
			CancelCommand = new Command(OnCancelCommand);
		}

		private async void OnCancelCommand()
		{
			await DependencyService.Get<INavigationService>().NavigateBackAsync();
		}
		#endregion

		#region PUBLIC METHODS
		/// <summary>
		/// There is no catch here: a failed post propagates to the caller, and the reload, the
		/// toast and the back navigation are skipped.
		/// </summary>
		public async Task SaveImageAsync(MemoryStream ms)
		{
			EditedImageStream.SetLength(0);
			ThumbnailImageStream.SetLength(0);
			// add watermark
			ImageSource watermark;			
			try
			{
				// Any WatermarkUrl the Uri constructor rejects lands in the catch, leaving
				// watermark null so the image is saved without a watermark.
				watermark = ImageSource.FromUri(new Uri(WatermarkUrl));
			}
			catch (Exception)
			{
				watermark = null;
			}

            if (watermark != null)
			{
				using (var memoryStreamWatermarked = await DependencyService.Get<IImageManipulatorService>().AddWatermarkAsync(ms, watermark))
				{
					// Rewinds before copying because CopyTo reads from the current position.
					memoryStreamWatermarked.Position = 0;
					memoryStreamWatermarked.CopyTo(EditedImageStream);
				}
			}
			else
			{
				ms.Position = 0;
				ms.CopyTo(EditedImageStream);
			}

			// make thumbnail
			if (IsNeedThumbnail)
			{
				// The thumbnail is made from the caller's stream ms, not from the watermarked
				// copy.
				using (var memoryStreamThumbnail = DependencyService.Get<IImageManipulatorService>().MakeThumbnail(ms))
				{
					memoryStreamThumbnail.Position = 0;
					memoryStreamThumbnail.CopyTo(ThumbnailImageStream);
				}
			}

			// save image
			if (Data.varImgUrl.StartsWith("http"))
			{
				// update image
				if (IsNeedThumbnail)
				{
					// Posted before the full image, with intImageID set to -1 instead of Data's
					// image id.
					ItemImagesOutputModel mockData = new ItemImagesOutputModel
					{
						intInvID = Data.intInvID,
						imageByte = (ThumbnailImageStream as MemoryStream).ToArray(),
						intImageID = -1,
					};
					await ApiHelper.PostAsync<object>("api/v1.0/Inventory/EditStockImage", mockData);
				}						

				// ToArray copies the whole buffer regardless of Position; both the cast and this
				// call need the field to still hold a MemoryStream.
				Data.imageByte = (EditedImageStream as MemoryStream).ToArray();
				await ApiHelper.PostAsync<object>("api/v1.0/Inventory/EditStockImage", Data);
				Parent.LoadStockImage();
				DependencyService.Get<IToastMessageService>().ShortAlert("Image updated");
			}
			else
			{
				// add image
				if (IsNeedThumbnail)
				{
					// Same as the update case, except that intImageID keeps its default.
					ItemImagesOutputModel mockData = new ItemImagesOutputModel
					{
						intInvID = Data.intInvID,
						imageByte = (ThumbnailImageStream as MemoryStream).ToArray(),
					};
					await ApiHelper.PostAsync<object>("api/v1.0/Inventory/AddStockImage", mockData);
				}

				Data.imageByte = (EditedImageStream as MemoryStream).ToArray();
				await ApiHelper.PostAsync<object>("api/v1.0/Inventory/AddStockImage", Data);
				Parent.LoadStockImage();
				DependencyService.Get<IToastMessageService>().ShortAlert("Image added");
			}
			// Reached only after every post has succeeded.
			await DependencyService.Get<INavigationService>().NavigateBackAsync();
		}
		#endregion
	}
}
