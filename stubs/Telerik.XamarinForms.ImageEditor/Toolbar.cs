// Stand-in for Telerik UI for Xamarin (RadImageEditorToolbar and its items) written for this project; kept as values, there are no editing tools here; not the vendor's code.
using System.Collections.Generic;
using Xamarin.Forms;

namespace Telerik.XamarinForms.ImageEditor
{
    /// <summary>The toolbar of a RadImageEditor; it keeps its items and shows nothing.</summary>
    [ContentProperty(nameof(Items))]
    public class RadImageEditorToolbar : ContentView
    {
        public RadImageEditor ImageEditor { get; set; }

        public bool AutoGenerateItems { get; set; }

        public List<ImageEditorToolbarItem> Items { get; } = new List<ImageEditorToolbarItem>();
    }

    public abstract class ImageEditorToolbarItem
    {
    }

    [ContentProperty(nameof(Items))]
    public class TransformsToolbarItem : ImageEditorToolbarItem
    {
        public bool AutoGenerateItems { get; set; }

        public List<ImageEditorToolbarItem> Items { get; } = new List<ImageEditorToolbarItem>();
    }

    public class CropToolbarItem : ImageEditorToolbarItem
    {
        public bool AutoGenerateItems { get; set; }

        public List<CropDefinition> CropDefinitions { get; } = new List<CropDefinition>();

        public CropDefinition SelectedCropDefinition { get; set; }
    }

    /// <summary>A crop shape, named by AspectRatio (the app uses "Square").</summary>
    public class CropDefinition
    {
        public string AspectRatio { get; set; }
    }

    public class ResizeToolbarItem : ImageEditorToolbarItem
    {
    }

    public class RotateLeftToolbarItem : ImageEditorToolbarItem
    {
    }

    public class RotateRightToolbarItem : ImageEditorToolbarItem
    {
    }

    public class FlipVerticalToolbarItem : ImageEditorToolbarItem
    {
    }

    public class FlipHorizontalToolbarItem : ImageEditorToolbarItem
    {
    }

    public class EffectsToolbarItem : ImageEditorToolbarItem
    {
    }

    public class UndoToolbarItem : ImageEditorToolbarItem
    {
    }

    public class RedoToolbarItem : ImageEditorToolbarItem
    {
    }
}
