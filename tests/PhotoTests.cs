using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.MCore.Helpers;
using SkiaSharp;
using Telerik.XamarinForms.ImageEditor;
using Xamarin.Forms;
using Xunit;

namespace Daltelor.APSMobile.Tests
{
    public class PhotoTests : PhoneTest
    {
        const string Item = "BRG-6203-NSK"; // photos 501 (the main one) and 502
        /// <summary>
        /// One solid colour lets a single pixel tell photo from watermark: a pixel equal to it lies
        /// off the watermark, and a different one lies on it.
        /// </summary>
        static readonly SKColor PhotoColour = new SKColor(20, 40, 120);

        readonly string _gallery = Path.Combine(Path.GetTempPath(), "aps-photos-" + Environment.ProcessId);

        public PhotoTests()
        {
            // Removing and recreating the folder clears a photo left by an earlier test in this
            // process. The variable is set before any test calls StartApp.
            if (Directory.Exists(_gallery))
                Directory.Delete(_gallery, true);
            Directory.CreateDirectory(_gallery);
            Environment.SetEnvironmentVariable("APS_PHOTOS_DIR", _gallery);
        }

        // A plain 300x240 photo in the gallery folder.
        void PutPhotoInGallery()
        {
            // The size matters: the stored photo must come back as 300x240, and its thumbnail as
            // 200x160.
            using (var bitmap = new SKBitmap(300, 240))
            {
                bitmap.Erase(PhotoColour);
                // PNG is lossless, so the exact-colour GetPixel checks below hold after the round
                // trip.
                using (var data = SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100))
                    File.WriteAllBytes(Path.Combine(_gallery, "photo.png"), data.ToArray());
            }
        }

        /// <summary>
        /// Returns the store's live record, not a copy taken at this moment. One test writes
        /// Thumbnail on it directly and later checks it by reference.
        /// </summary>
        ApiServer.ItemRecord StoredItem(string code = Item)
        {
            var store = ApiServer.ApiServerApp.StoreOf(Server);
            lock (store.Lock)
                return store.FindItemByCode(code);
        }

        /// <summary>
        /// Returns the item's details screen, the page that carries the image and the pen icon.
        /// </summary>
        string OpenItem(string code = Item)
        {
            SignInToDemo();
            Run("tap Search");
            Run("tap Inventory");
            return Run("tap " + code);
        }

        string OpenPhotoManager(string code = Item)
        {
            OpenItem(code);
            return Run("tap {PenIcon}");
        }

        /// <summary>
        /// Counts only lines that equal the given text as a whole. For example, after one gallery
        /// photo is added to the item's two, "[ image ]" counts 3.
        /// </summary>
        static int Count(string screen, string line) => screen.Split(Environment.NewLine).Count(l => l == line);


        /// <summary>
        /// A plain cast: it throws if the current page is bound to a different view model.
        /// </summary>
        T ShownViewModel<T>() => (T)Phone.CurrentPage.BindingContext;

        [Fact]
        public void TappingAnItemsPhotoShowsItsPhotosFullScreen()
        {
            OpenItem();
            Run("tap image");

            var viewer = ShownViewModel<ViewStockImagePageViewModel>();
            // Only the URL paths are compared, because the server listens on a port chosen at
            // start-up. The order is 501 first, then 502.
            Assert.Equal(new[] { "/images/501.png", "/images/502.png" }, viewer.Images.Select(i => new Uri(i.varImgUrl).AbsolutePath));
            Assert.True(viewer.Images[0].IsSelected);
            // Xamarin.Forms elements are read on the phone's main thread. Single fails if the page
            // holds no image editor, or more than one.
            var shown = Phone.MainThread.Invoke(() => Descendants(Phone.CurrentPage).OfType<RadImageEditor>().Single());
            Assert.Equal(viewer.Images[0].varImgUrl, ((UriImageSource)shown.Source).Uri.ToString());
        }

        [Fact]
        public void APhotoFromTheGalleryIsEditedAndSavedWatermarkedWithAThumbnail()
        {
            PutPhotoInGallery();
            OpenPhotoManager();
            Run("tap {PlusIcon}");
            Assert.Contains("== EditStockImagePage ==", Run("tap Gallery"));
            Run("tap Ok");
            var screen = Run("tap Yes");
            Assert.Contains("(toast) Image added", screen);
            // The item's two existing tiles plus the new one.
            Assert.Equal(3, Count(screen, "[ image ]"));

            var item = StoredItem();
            using (var stored = SKBitmap.Decode(item.Images.Last().imageByte))
            using (var thumbnail = SKBitmap.Decode(item.Thumbnail))
            {
                Assert.Equal((300, 240), (stored.Width, stored.Height));
                Assert.Equal(PhotoColour, stored.GetPixel(10, 10));
                Assert.NotEqual(PhotoColour, stored.GetPixel(250, 190)); // on the watermark's cross
                // 300x240 scaled by 2/3 gives 200x160.
                Assert.Equal((200, 160), (thumbnail.Width, thumbnail.Height));
                // (166, 126) scaled back by 1.5 is about (249, 189), next to the watermarked (250,
                // 190). So this pixel can only keep the photo's colour if the thumbnail was made
                // before the watermark.
                Assert.Equal(PhotoColour, thumbnail.GetPixel(166, 126)); // made from the photo before the watermark
            }
        }

        [Fact]
        public void EditingTheMainPhotoWatermarksItAndRenewsTheThumbnail()
        {
            OpenPhotoManager();
            Run("tap image");
            Run("tap Edit");
            Run("tap Ok");
            Assert.Contains("(toast) Image updated", Run("tap Yes"));

            var item = StoredItem();
            using (var original = SKBitmap.Decode(ApiServer.Png.Picture(501)))
            using (var stored = SKBitmap.Decode(item.Images[0].imageByte))
            using (var thumbnail = SKBitmap.Decode(item.Thumbnail))
            {
                // The stored photo is compared with the server's own source picture for image 501.
                // The corner at (5, 5) stays unchanged, while (80, 80) lies under the watermark.
                Assert.Equal(original.GetPixel(5, 5), stored.GetPixel(5, 5));
                Assert.NotEqual(original.GetPixel(80, 80), stored.GetPixel(80, 80)); // on the watermark's cross
                // The thumbnail still shows the original at the spot the watermark covers in the
                // stored photo.
                Assert.Equal(original.GetPixel(80, 80), thumbnail.GetPixel(80, 80));
            }
        }

        [Fact]
        public void DeletingAPhotoAsksFirstThenRemovesIt()
        {
            OpenPhotoManager();
            Run("tap image");
            Run("tap Delete");
            Run("tap No");
            // Answering No leaves both photos in the store.
            Assert.Equal(2, StoredItem().Images.Count);

            Run("tap image");
            Run("tap Delete");
            var screen = Run("tap Yes");
            Assert.Contains("(toast) Image Deleted", screen);
            Assert.Equal(1, Count(screen, "[ image ]"));
            // "tap image" takes the first tile, so 501 goes and only 502 stays.
            Assert.Equal(new long[] { 502 }, StoredItem().Images.Select(i => i.intImageID));
        }

        [Fact]
        public void TheCameraIsRefusedWhereThereIsNone()
        {
            OpenPhotoManager();
            Run("tap {PlusIcon}");
            var screen = Run("tap Camera");
            Assert.Contains("-- alert: No Camera --", screen);
            // OK on the alert goes back to the page titled with the item code, and nothing is
            // stored.
            Assert.Contains("== " + Item + " ==", Run("tap OK"));
            Assert.Equal(2, StoredItem().Images.Count);
        }

        [Fact]
        public void ThePhotoManagerNeedsTheInventoryRightAndAnOnlineServer()
        {
            Assert.Contains("[ {PenIcon} ]", OpenItem());

            // Rights are read when the item page is built, so the test goes back and taps the item
            // again to get a fresh page.
            AppHelper.CurrentApp.CurrentServer.AccessRights["charINV"] = false;
            Run("back");
            Assert.DoesNotContain("[ {PenIcon} ]", Run("tap " + Item));

            // The right is restored first, so the offline flag alone is what hides the pen icon
            // here.
            AppHelper.CurrentApp.CurrentServer.AccessRights["charINV"] = true;
            AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer = true;
            Run("back");
            Assert.DoesNotContain("[ {PenIcon} ]", Run("tap " + Item));
        }

        [Fact]
        public void NothingIsAddedWhenNoPhotoIsPickedOrTheSaveIsNotConfirmed()
        {
            OpenPhotoManager();
            Run("tap {PlusIcon}");
            // The empty gallery picks nothing and leads straight back to the item page.
            Assert.Contains("== " + Item + " ==", Run("tap Gallery")); // the gallery folder is empty

            PutPhotoInGallery();
            Run("tap {PlusIcon}");
            Run("tap Gallery");
            Run("tap Ok");
            Assert.Contains("== EditStockImagePage ==", Run("tap No"));
            Assert.Contains("== " + Item + " ==", Run("tap Cancel"));

            Assert.Equal(2, StoredItem().Images.Count);
            // The item starts without a thumbnail, so a premature save would show up here.
            Assert.Null(StoredItem().Thumbnail);
        }

        [Fact]
        public void EditingOrDeletingAPhotoAfterTheMainOneLeavesTheThumbnail()
        {
            OpenPhotoManager();
            var manager = ShownViewModel<StockImagePageViewModel>();
            // A marker array: Assert.Same checks reference identity, so any rewrite of the
            // thumbnail fails, even one with equal bytes.
            byte[] thumbnail = { 1, 2, 3 };
            StoredItem().Thumbnail = thumbnail;

            // What a tap on the second tile does (the screen's "tap image" takes the first).
            Phone.MainThread.Invoke(() => { manager.SelectImageCommand.Execute(manager.Source[1]); return 0; });
            // Edit, Ok and Yes are the same path that watermarks and saves the main photo
            // elsewhere.
            Run("tap Edit");
            Run("tap Ok");
            Run("tap Yes");
            Assert.Same(thumbnail, StoredItem().Thumbnail);

            // After the edit, the second tile is still Source[1].
            Phone.MainThread.Invoke(() => { manager.SelectImageCommand.Execute(manager.Source[1]); return 0; });
            Run("tap Delete");
            Run("tap Yes");
            Assert.Same(thumbnail, StoredItem().Thumbnail);
            // Deleting the second photo leaves only the main one, 501.
            Assert.Equal(new long[] { 501 }, StoredItem().Images.Select(i => i.intImageID));
        }

        [Fact]
        public void DeletingTheMainPhotoMakesTheNextOneTheThumbnail()
        {
            OpenPhotoManager();
            Run("tap image");
            Run("tap Delete");
            Run("tap Yes");

            // The pixel is compared with the server's source picture for 502, now the first photo.
            using (var next = SKBitmap.Decode(ApiServer.Png.Picture(502)))
            using (var thumbnail = SKBitmap.Decode(StoredItem().Thumbnail))
                Assert.Equal(next.GetPixel(5, 5), thumbnail.GetPixel(5, 5));
        }

        [Fact]
        public void AnItemWithoutPhotosShowsNoImageThatOpensNothing()
        {
            var screen = OpenItem("BRG-6203-SKF");
            Assert.Contains("[ noimage.png ]", screen);
            // Tapping the placeholder opens no viewer, so the details page stays.
            Assert.Contains("== Item Details ==", Run("tap noimage.png"));

            screen = Run("tap {PenIcon}");
            Assert.Equal(0, Count(screen, "[ image ]"));
            // The manager shows no tiles, but it still offers the plus icon to add a first photo.
            Assert.Contains("{PlusIcon}", screen);
        }
    }
}
