/*
 * Backs the info tab of a stock item. LoadData fills Data with the item's primary details and
 * Images with its pictures, taken from demo values, the offline tables or two API calls, each in
 * its own try so one failure does not block the other. The finally block turns a null or empty
 * image list into a single placeholder through the IsImagesEmpty setter. ViewImageCommand opens
 * the image viewer on the tapped picture, and EditImageCommand opens the image editor for the
 * loaded item only once Data is set.
 */
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;
using MonkeyCache.FileStore;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class ItemDetailsInfoContentViewModel : SearchPageViewModelBase
	{
		#region PUBLIC PROPERTIES
		#region InvID
		private long _invID;
		public long InvID
		{
			get => _invID;
			set => SetProperty(ref _invID, value);
		}
		#endregion

		#region Data
		private ItemInfoOutputModel _data;
		public ItemInfoOutputModel Data
		{
			get => _data;
			set => SetProperty(ref _data, value);
		}
		#endregion

		#region Images
		private ObservableCollection<ItemImagesOutputModel> _images = new ObservableCollection<ItemImagesOutputModel>();
		public ObservableCollection<ItemImagesOutputModel> Images
		{
			get => _images;
			set => SetProperty(ref _images, value);
		}
		#endregion

		#region Is Images Empty
		private bool _isImagesEmpty;
		/// <summary>
		/// Setting true appends a noimage.png entry, reusing Images when it has items or creating a
		/// new collection when it is null or empty. Example: an API reply with 0 images leaves
		/// Images holding only that placeholder while this flag stays true, which keeps
		/// OnViewImageCommand from opening it. Setting false only stores the value.
		/// </summary>
		public bool IsImagesEmpty
		{
			get => _isImagesEmpty;
			set
			{
				SetProperty(ref _isImagesEmpty, value);
				if (value)
				{
					Images = !Images.IsNullOrEmpty() ? Images : new ObservableCollection<ItemImagesOutputModel>();
					Images.Add(new ItemImagesOutputModel
					{
						ImageSource = "noimage.png",
					});
				}				
			}
		}
		#endregion

		/// <summary>
		/// The checks run in order and the first match wins: iOS denies, the demo app allows, an
		/// offline server denies, and otherwise the current server's charINV access right decides.
		/// </summary>
		public bool IsAllowedToEditStockImage
        {
            get
            {
				if (Device.RuntimePlatform == Device.iOS)
					return false;
				
                if (AppHelper.IsDemoApp)
                    return true;

                if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                    return false;

                return AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charINV");
            }
        }

		#endregion

		#region COMMANDS
		public ICommand ViewImageCommand { get; private set; }
		public ICommand EditImageCommand { get; private set; }
		#endregion
		#region CONSTRUCTORS
		public ItemDetailsInfoContentViewModel()
		{
			InitCommand();
		}

		/// <summary>
		/// Replaces both command instances; the view command takes the tapped image as its
		/// parameter and the edit command takes none.
		/// </summary>
		public void InitCommand()
		{
			ViewImageCommand = new Command<ItemImagesOutputModel>(OnViewImageCommand);
			EditImageCommand = new Command(OnEditImageCommand);
		}
        #endregion
        /// <summary>
        /// Check whether need to notify any command with can execute refresh
        /// </summary>
        private void RefreshCommandCanExecutes()
        {
			(ViewImageCommand as Command)?.ChangeCanExecute();
        }

        /// <summary>
        /// Unlike the BOM and Extra tabs, it does not clear Images or Data first, so values from an
        /// earlier load stay visible until a branch overwrites them. The returns inside the try
        /// still reach the finally block.
        /// </summary>
        public async void LoadData()
		{
			if (!IsPageSearching)
			{
				try
				{
					IsPageSearching = true;

					// Raises CanExecuteChanged for ViewImageCommand as the load starts; it is
					// raised again in finally once Images is settled.
					RefreshCommandCanExecutes();

					if (AppHelper.IsDemoApp)
					{
						Images = new ObservableCollection<ItemImagesOutputModel>
						{
							new ItemImagesOutputModel
							{
								varImgUrl = "https://images.example/Images/Upload/frmStock/VTaOZMhqPJpD1qP2B6ul.jpg"
							},
							new ItemImagesOutputModel
							{
								varImgUrl = "https://images.example/Images/Upload/frmStock/KTCldg0BgoOvvDyYlwEV.jpg"
							},
							new ItemImagesOutputModel
							{
								varImgUrl = "https://images.example/Images/Upload/frmStock/6jw1wBM2doOgRwFh5W8a.jpg"
							},
							new ItemImagesOutputModel
							{
								varImgUrl = "https://images.example/Images/Upload/frmStock/jquMXv0wUxGH2j80SY5T.jpg"
							},
						};

                        Data = new ItemInfoOutputModel
                        {
                            charItemCode = "ITM1901-0001",
                            varDesc = "REINFORCEMENT REAR BUMPER",
                            varLongDesc = "REINFORCEMENT REAR BUMPER",
                            varModel = "LM CC#3",
                            varLongModel = "LM CC#3",
                            varOENo = "TUBE 5 WAYS FR RH(R)\nTUBE, FR BRAKE, NO.3 (X680,690)\nTUBE FRONT BRAKE NO 3\nTUBE, FR BRAKE, NO.3 (D73A)\nTUBE FRONT BRAKE NO 3\n",
                            varCategory = "TUBE 5 WAYS FR RH(R)\nTUBE, FR BRAKE, NO.3 (X680,690)\nTUBE FRONT BRAKE NO 3\n",
                            varGrpNm = "OTHER DESC",
                            varItemTypeNm = "OTHERS",
                            charPricingType = "NL",
                            varBrandNm = "Dummy Brand",
                            varStockUnitNm = "PCS",
                            varAssemblyType = "NORMAL",
                            charSuppItemCode = "PART1234-5678\nPART1234-5678\nPART1234-5678\nPART1234-5678\nPART1234-5678\n",
                        };
                        return;
					}

					if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
					{
						try
						{
							var offlineStockImages = await GetOfflineStockImagesAsync();
							// Offline images are used only when the first row's image data is not
							// an empty string; otherwise Images keeps its earlier contents.
							if (offlineStockImages != null && offlineStockImages.Count > 0 && offlineStockImages[0].varImage64Data != "")
							{
								Images = new ObservableCollection<ItemImagesOutputModel>(offlineStockImages);
							}
						}
						catch (Exception exc)
						{
							ErrorHelper.LogAndAlert("Failed to get images for this product.", exc);
						}

						// A separate try so that the info query still runs after an image failure.
						try
						{
							var offlineStockInfo = await GetOfflineStockInfoAsync();
							// FirstOrDefault in GetOfflineStockInfoAsync makes Data null when no
							// row matches.
							Data = offlineStockInfo;
						}
						catch (Exception exc)
						{
							ErrorHelper.LogAndAlert("Failed to get primary info for this stock.", exc);
						}
						return;
					}

					try
					{
						var imagesTask = ApiHelper.GetAsync<ObservableCollection<ItemImagesOutputModel>>($"api/v1.0/Inventory/GetItemImages/{InvID}");
						Images = await imagesTask;
					}
					catch (Exception exc)
					{
						ErrorHelper.LogAndAlert("Failed to get images for this stock.", exc);
					}


					try
					{
						var infoTask = ApiHelper.GetAsync<ItemInfoOutputModel>($"api/v1.0/Inventory/GetItemInfo/{InvID}");
						Data = await infoTask;

                        // SubTitle is set only on the online path; a null Data here throws, and
                        // the catch below logs that as a failed info load.
                        this.SubTitle = Data.charItemCode;
					}
					catch (Exception exc)
					{
						ErrorHelper.LogAndAlert("Failed to get primary info for this stock.", exc);
					}
				}
				catch (Exception exc)
				{
					ErrorHelper.LogAndAlert("Failed to load Item details info of this stock.", exc);
				}
				finally
				{
					// When the list is null or empty, the setter inserts the placeholder image.
					IsImagesEmpty = Images == null || Images.Count <= 0;
					IsPageSearching = false;
					RefreshCommandCanExecutes();
				}
			}
		}

		private async void OnViewImageCommand(ItemImagesOutputModel selectedImage)
		{
			// Opens the viewer only for an image in the current collection; the placeholder is
			// excluded because IsImagesEmpty is true.
			if (!IsImagesEmpty && Images.Count > 0 && Images.IndexOf(selectedImage) >= 0)
			{
				var page = await DependencyService.Get<INavigationService>().NavigateToAsync<ViewStockImagePageViewModel>(false);
				if (page.BindingContext is ViewStockImagePageViewModel pageViewModel)
				{
					pageViewModel.Images = Images;					
					// On iOS the viewer starts at the first image whatever was tapped; on other
					// platforms it starts at the tapped one.
					if(Device.RuntimePlatform == Device.iOS)
					{
						pageViewModel.SelectedImage = Images.FirstOrDefault();
					}
					else
					{
						pageViewModel.SelectedImage = selectedImage;
					}
				}
			}
		}

		private async void OnEditImageCommand()
		{
			if (Data == null)
				return;
			var page = await DependencyService.Get<INavigationService>().NavigateToAsync<StockImagePageViewModel>(false);
			if (page.BindingContext is StockImagePageViewModel pageViewModel)
			{
				// Data is null when the info request failed, so the editor is not opened in that case.
				pageViewModel.intInvID = Data.intInvID;
                pageViewModel.charitemCode = Data.charItemCode;
            }
		}

        /// <summary>
        /// Only intInvID and varImage64Data are selected, so the other image fields keep their
        /// defaults in offline mode.
        /// </summary>
        private async Task<List<ItemImagesOutputModel>> GetOfflineStockImagesAsync()
		{
			return await OfflineDataHelper.SharedOfflineQueryAsync<ItemImagesOutputModel>($@"SELECT intInvID, varImage64Data
FROM mvwInv_StockForOfflineTbl
" + "WHERE intInvID = ?\n", InvID);
		}

		private async Task<ItemInfoOutputModel> GetOfflineStockInfoAsync()
		{
			return (await OfflineDataHelper.SharedOfflineQueryAsync<ItemInfoOutputModel>($@"SELECT *
FROM mvwInv_StockForOfflineTbl
" + "WHERE intInvID = ?", InvID)).FirstOrDefault();
		}
	}
}
