// Stand-in written for this project for FFImageLoading.Forms (CachedImage): a plain Xamarin.Forms Image that keeps the cache settings it is given; not the vendor's code.
using System;
using FFImageLoading.Cache;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    /// <summary>
    /// Shows its Source like any Image. The cache settings are kept as set; nothing caches here.
    /// </summary>
    public class CachedImage : Image
    {
        public static readonly BindableProperty CacheDurationProperty =
            BindableProperty.Create(nameof(CacheDuration), typeof(TimeSpan), typeof(CachedImage), TimeSpan.Zero);

        public static readonly BindableProperty CacheTypeProperty =
            BindableProperty.Create(nameof(CacheType), typeof(CacheType), typeof(CachedImage), CacheType.All);

        public static readonly BindableProperty DownsampleToViewSizeProperty =
            BindableProperty.Create(nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);

        public TimeSpan CacheDuration
        {
            get { return (TimeSpan)GetValue(CacheDurationProperty); }
            set { SetValue(CacheDurationProperty, value); }
        }

        public CacheType CacheType
        {
            get { return (CacheType)GetValue(CacheTypeProperty); }
            set { SetValue(CacheTypeProperty, value); }
        }

        public bool DownsampleToViewSize
        {
            get { return (bool)GetValue(DownsampleToViewSizeProperty); }
            set { SetValue(DownsampleToViewSizeProperty, value); }
        }
    }
}
