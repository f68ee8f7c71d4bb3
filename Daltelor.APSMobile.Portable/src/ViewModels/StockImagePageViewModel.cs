/*
 * Manages the image list for one inventory item on a page. Assigning intInvID reloads the list
 * from the API, or from a fixed demo set, into Source. The API path adds a blank placeholder entry
 * at the end of the list. Tapping an entry opens a View/Edit/Delete sheet. Edit and add both lead
 * to EditStockImagePageViewModel, which receives this view model as Parent. The entry at index 0
 * is treated as the main image, so deleting or editing it also involves a thumbnail.
 */
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class StockImagePageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Item id used in the image API routes and stamped onto newly added image models.
        /// </summary>
        private long _intInvID;
        private string _watermarkUrl = string.Empty;
        private ObservableCollection<ItemImagesOutputModel> _source = new ObservableCollection<ItemImagesOutputModel>();
        private ItemImagesOutputModel _selectedImg;
        private int _selectedImgIndex;
        private string _charItemCode;
        public ICommand AddImageCommand { get; private set; }
        public ICommand ViewImageCommand { get; private set; }
        public ICommand SaveImageCommand { get; private set; }
        public ICommand SelectImageCommand { get; private set; }
        public long intInvID
        {
            get
            {
                return _intInvID;
            }
            set
            {
                // LoadStockImage runs on every assignment because it is not gated on SetProperty's
                // result. It is async void, so the setter returns before loading finishes.
                SetProperty(ref _intInvID, value);
                LoadStockImage();
            }
        }
        /// <summary>
        /// Handed on to the edit page; it is fetched separately from the image list and may stay
        /// empty if that request fails.
        /// </summary>
        public string WatermarkUrl
        {
            get
            {
                return _watermarkUrl;
            }
            set
            {
                SetProperty(ref _watermarkUrl, value);
            }
        }
        public ObservableCollection<ItemImagesOutputModel> Source
        {
            get
            {
                return _source;
            }
            set
            {
                SetProperty(ref _source, value);
            }
        }
        public ItemImagesOutputModel SelectedImg
        {
            get
            {
                return _selectedImg;
            }
            set
            {
                SetProperty(ref _selectedImg, value);
            }
        }
        public int SelectedImgIndex
        {
            get { return _selectedImgIndex; }
            set
            {
                SetProperty(ref _selectedImgIndex, value);
            }
        }
        public String charitemCode
        {
            get
            {
                return _charItemCode;
            }
            set
            {
                SetProperty(ref _charItemCode, value);
            }
        }
        public StockImagePageViewModel()
        {
            InitCommands();
        }
        #region Methods
        /// <summary>
        /// ViewImageCommand is both exposed for binding and invoked directly from the action sheet,
        /// so the two paths share one handler.
        /// </summary>
        private void InitCommands()
        {
            SelectImageCommand = new Command<ItemImagesOutputModel>(OnSelectImageCommand);
            ViewImageCommand = new Command<ItemImagesOutputModel>(OnViewImageCommand);
            AddImageCommand = new Command(OnAddImageCommand);

        }
        /// <summary>
        /// After a non-demo load, Source always ends with one placeholder whose varImgUrl is empty.
        /// For example, an API result of three images gives four entries, and a null or empty
        /// result gives just the placeholder. The demo branch sets four fixed entries, adds no
        /// placeholder and skips the watermark request.
        /// </summary>
        public async void LoadStockImage()
        {
            try
            {
                if (AppHelper.IsDemoApp)
                {
                    Source = new ObservableCollection<ItemImagesOutputModel>()
                    {
                        new ItemImagesOutputModel()
                        {
                              varImgUrl = "https://images.example/Images/Upload/frmStock/VTaOZMhqPJpD1qP2B6ul.jpg"
                        },
                         new ItemImagesOutputModel()
                        {
                              varImgUrl = "https://images.example/Images/Upload/frmStock/KTCldg0BgoOvvDyYlwEV.jpg"
                        },
                         new ItemImagesOutputModel()
                        {
                              varImgUrl = "https://images.example/Images/Upload/frmStock/6jw1wBM2doOgRwFh5W8a.jpg"
                        },
                         new ItemImagesOutputModel()
                        {
                              varImgUrl = "https://images.example/Images/Upload/frmStock/jquMXv0wUxGH2j80SY5T.jpg"
                        }
                    };
                    return;
                }

                // A watermark failure is swallowed so the image list still loads; WatermarkUrl
                // then keeps its previous value.
                try
                {
                    WatermarkUrl = (await ApiHelper.GetAsync<CompanyWatermarkUrlOutputModel>("api/v1.0/Company/GetWatermarkImageUrl")).varImgUrl;
                }
                catch (Exception) { }


                var source = await ApiHelper.GetAsync<ObservableCollection<ItemImagesOutputModel>>($"api/v1.0/Inventory/GetItemImages/{intInvID}");

                Source = source;
                // This also covers a null API result, which is replaced by a list holding only the
                // placeholder.
                if (Source.IsNullOrEmpty())
                {
                    Source = new ObservableCollection<ItemImagesOutputModel>()
                    {
                        new ItemImagesOutputModel()
                        {
                              intImageID = 0,
                              intInvID = 0,
                              varImgUrl = "",
                        },
                    };
                    return;
                }
                // The placeholder is appended to the collection returned by the API rather than to
                // a copy.
                Source.Add(new ItemImagesOutputModel()
                {
                    intImageID = 0,
                    intInvID = 0,
                    varImgUrl = "",
                });
            }
            catch (Exception ex)
            {
               // Errors from the image request are logged and shown; Source keeps whatever value
               // it last received.
               ErrorHelper.LogAndAlert(ex);
            }
        }
        /// <summary>
        /// Asks for confirmation before deleting. When the main image is deleted and at least one
        /// other real image exists, the next image becomes the new main. For example, with Source
        /// as [A, B, placeholder], deleting A downloads B, posts its thumbnail to EditStockImage
        /// with intImageID -1, then deletes A. With [A, placeholder] the count is 2, so only the
        /// delete is posted.
        /// </summary>
        async void OnDeleteImageCommand(ItemImagesOutputModel image)
        {
            try
            {
                var result = await Application.Current.MainPage.DisplayAlert("Alert", "Are you sure you want to delete this image?", "Yes", "No");
                if (result)
                {
                    if (Source.IndexOf(image) == 0 && Source.Count > 2)// if delete main image, auto change to next image
                    {
                        // Source[1] is the second real image, because Count > 2 guarantees that
                        // the placeholder sits later in the list.
                        var firstImageSource = ImageSource.FromUri(new Uri(Source[1].varImgUrl));
                        var fiirstmemorystream = await DependencyService.Get<IImageManipulatorService>().GetMemoryStreamAsync(firstImageSource);
                        MemoryStream thumbnailStream = DependencyService.Get<IImageManipulatorService>().MakeThumbnail(fiirstmemorystream);
                        var model = new ItemImagesOutputModel() { intInvID = intInvID, imageByte = thumbnailStream.ToArray(), intImageID = -1 };
                        await ApiHelper.PostAsync<dynamic>("api/v1.0/Inventory/EditStockImage", model);
                    }
                    await ApiHelper.PostAsync<dynamic>("api/v1.0/Inventory/DeleteItemImage", image);
                    DependencyService.Get<IToastMessageService>().ShortAlert("Image Deleted");
                }
                
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert(ex);
            }
            finally
            {
                // The reload runs whether the user answered No, the delete succeeded, or an error
                // was caught, so the list matches the server again.
                LoadStockImage();
            }
        }
        /// <summary>
        /// Cancel or dismissing the sheet matches no case, so nothing happens beyond updating
        /// SelectedImg. The placeholder entry gets the same sheet.
        /// </summary>
        async void OnSelectImageCommand(ItemImagesOutputModel selectedImage)
        {
            SelectedImg = selectedImage;
            var action = await Application.Current.MainPage.DisplayActionSheet("", "Cancel", null, "View", "Edit", "Delete");

            switch (action)
            {
                case "Delete":
                    OnDeleteImageCommand(selectedImage);
                    break;
                case "Edit":
                    EditImage(selectedImage);
                    break;
                case "View":
                    OnViewImageCommand(selectedImage);
                    break;
            }
        }
        /// <summary>
        /// Opens the edit page for an existing or new image. If the created page's binding context
        /// is not an EditStockImagePageViewModel, nothing is pushed.
        /// </summary>
        async void EditImage(ItemImagesOutputModel selectedImage)
        {
            var navigationservice = DependencyService.Get<INavigationService>();
            //initing a page
            var nextPage = navigationservice.CreatePage(typeof(EditStockImagePageViewModel));
            //adding the parameter to the targetpage
            var vm = nextPage.BindingContext as EditStockImagePageViewModel;
            if (vm != null)
            {
                vm.Data = selectedImage;
                vm.Parent = this;
                // IndexOf gives 0 for the main image and -1 for a model not in Source, such as one
                // built by OnAddImageCommand, so both get a thumbnail.
                vm.IsNeedThumbnail = Source.IndexOf(selectedImage) <= 0; // main image or new image needs a thumbnail
                vm.WatermarkUrl = this.WatermarkUrl;
                //pushing the page
                await navigationservice.NavigationPushAsync(nextPage);
            }
        }
        async void OnViewImageCommand(ItemImagesOutputModel selectedImage)
        {
            try
            {
                // The busy flag and the can-execute refresh bracket the navigation, and the
                // finally block resets both even on error.
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(ViewImageCommand);
                var navigationservice = DependencyService.Get<INavigationService>();
                var nextPage = await navigationservice.NavigateToAsync<ViewStockImagePageViewModel>(false, false);
                var vm = nextPage.BindingContext as ViewStockImagePageViewModel;
                if (vm != null)
                {
                    // Placeholder entries with an empty varImgUrl are filtered out, so the viewer
                    // only receives real images.
                    vm.Images = new ObservableCollection<ItemImagesOutputModel>(Source.Where(m => m.varImgUrl != "").ToList());
                    vm.SelectedImage = selectedImage;
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert(ex);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(ViewImageCommand);
            }
        }

        /// <summary>
        /// Lets the user pick Camera or Gallery. Both paths limit the image to 800 pixels on its
        /// longest side at compression quality 92. The result goes straight to the edit page rather
        /// than into Source.
        /// </summary>
        async void OnAddImageCommand()
        {
            var action = await Application.Current.MainPage.DisplayActionSheet("Add Photo", "Cancel", null, "Camera", "Gallery");
            MediaFile file = null;
            switch (action)
            {
                case "Camera":

                    // The media plugin is initialized before its camera capability flags are read.
                    await CrossMedia.Current.Initialize();

                    if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                    {
                        await Application.Current.MainPage.DisplayAlert("No Camera", "No camera available.", "OK");
                        return;
                    }

                    // The file name is built from the current local time to the second, with an
                    // AM/PM suffix.
                    file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                    {
                        Directory = "aps_images",
                        Name = DateTime.Now.ToString("dd_MM_yyyy_hhmmsstt") + ".jpg",
                        PhotoSize = PhotoSize.MaxWidthHeight,
                        MaxWidthHeight = 800,
                        CompressionQuality = 92

                    });

                    break;
                case "Gallery":
                    // The gallery is refused unless both photo and video picking are reported as
                    // supported.
                    if (!CrossMedia.Current.IsPickPhotoSupported || !CrossMedia.Current.IsPickVideoSupported)
                    {
                        await Application.Current.MainPage.DisplayAlert("Not allowed", "Not allowed to use gallery.", "OK");
                        return;
                    }

                    file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                    {
                        MaxWidthHeight = 800,
                        CompressionQuality = 92

                    });
                    break;

            }
            // file stays null when the sheet is cancelled, or when the camera or picker returns no
            // file.
            if (file == null)
                return;

            // intImageID 0 and a local file path in varImgUrl mark this as a new, not yet uploaded
            // image.
            var model = new ItemImagesOutputModel() { intImageID = 0, varImgUrl = file.Path, intInvID = _intInvID };
            EditImage(model);
        }
        #endregion
    }
}
