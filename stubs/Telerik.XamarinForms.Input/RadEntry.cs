// Stand-in for Telerik UI for Xamarin (RadEntry) written for this project: a plain Xamarin.Forms Entry; not the vendor's code.
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Input
{
    /// <summary>
    /// An Entry whose WatermarkText is its placeholder. CompletedCommand runs when the entry is
    /// completed; NativeControlLoaded is raised once, when the entry is first put into a parent.
    /// </summary>
    public class RadEntry : Entry
    {
        public static readonly BindableProperty WatermarkTextProperty =
            BindableProperty.Create(nameof(WatermarkText), typeof(string), typeof(RadEntry), null,
                propertyChanged: (b, o, n) => ((RadEntry)b).Placeholder = (string)n);

        public static readonly BindableProperty PaddingProperty =
            BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(RadEntry), default(Thickness));

        public static readonly BindableProperty BorderStyleProperty =
            BindableProperty.Create(nameof(BorderStyle), typeof(BorderStyle), typeof(RadEntry), null);

        public static readonly BindableProperty CompletedCommandProperty =
            BindableProperty.Create(nameof(CompletedCommand), typeof(ICommand), typeof(RadEntry), null);

        bool loaded;

        public event EventHandler NativeControlLoaded;

        public RadEntry()
        {
            Completed += (s, e) =>
            {
                var command = CompletedCommand;
                if (command != null && command.CanExecute(null))
                    command.Execute(null);
            };
        }

        public string WatermarkText
        {
            get => (string)GetValue(WatermarkTextProperty);
            set => SetValue(WatermarkTextProperty, value);
        }

        public Thickness Padding
        {
            get => (Thickness)GetValue(PaddingProperty);
            set => SetValue(PaddingProperty, value);
        }

        public BorderStyle BorderStyle
        {
            get => (BorderStyle)GetValue(BorderStyleProperty);
            set => SetValue(BorderStyleProperty, value);
        }

        public ICommand CompletedCommand
        {
            get => (ICommand)GetValue(CompletedCommandProperty);
            set => SetValue(CompletedCommandProperty, value);
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (Parent != null && !loaded)
            {
                loaded = true;
                NativeControlLoaded?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
