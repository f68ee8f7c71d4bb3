/*
 * Holds the images of a stock item and tracks which one is selected. The select command sets
 * SelectedImage, which looks up its position in Images. Setting that index then marks the image at
 * that position as selected and clears the mark on all the others.
 */
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.ViewModels;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class ViewStockImagePageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Starts as an empty collection rather than null, so the lookups in the selection setters
        /// work before any images are assigned.
        /// </summary>
        ObservableCollection<ItemImagesOutputModel> _images = new ObservableCollection<ItemImagesOutputModel>();
        public ObservableCollection<ItemImagesOutputModel> Images
        {
            get { return _images; }
            set { SetProperty(ref _images, value); }
        }

        ItemImagesOutputModel _selectedImage;
        public ItemImagesOutputModel SelectedImage
        {
            get { return _selectedImage; }
            set
            {
                SetProperty(ref _selectedImage, value);
                // IndexOf returns -1 for an image that is not in Images, so no image is marked
                // selected.
                SelectedImageIndex = Images.IndexOf(SelectedImage);
            }
        }

        int _selectedImageIndex;
        public int SelectedImageIndex
        {
            set
            {
                SetProperty(ref _selectedImageIndex, value);

                // Set Selected Image
                for (int x = 0; x < Images.Count; x++)
                {
                    Images[x].IsSelected = x == value;
                }
            }
            get { return _selectedImageIndex; }
        }

        public ICommand SelectImageCommand { get; private set; }

        public ViewStockImagePageViewModel()
        {
            SelectImageCommand = new Command<ItemImagesOutputModel>(OnSelectImageCommand);
        }

        void OnSelectImageCommand(ItemImagesOutputModel selectedImage)
        {
            SelectedImage = selectedImage;
        }
    }
}
