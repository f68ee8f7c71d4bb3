/*
 * Builds in code the view tree for one list row's swipe content: a white stack holding a
 * three-column grid whose first, stretching column is left empty and whose two fixed columns hold
 * an orange duplicate button and a crimson delete button. Each button is a coloured stack that
 * carries a tap recognizer. The recognizer's command comes from lvItem's binding context, and its
 * parameter is the row's own data, so a tap hands that row's item to a command owned by the list's
 * context. Icon font and glyphs are read from application resources while the tree is being built.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class CashSalesDetailsItemsContentView : ContentView
    {
        /// <summary>
        /// Every call creates a new tree and new recognizers, so no view or recognizer instance is
        /// shared between rows; the result is typed as object, not as a view.
        /// </summary>
        object LoadDataTemplate()
        {
            // One tap fires the command; a double tap is not required.
            var duplicateTapGestureRecognizer = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            // Giving lvItem as the binding source makes the path resolve against that control, so
            // DuplicateItemCommand is read from lvItem's BindingContext instead of from the row's
            // item.
            duplicateTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.DuplicateItemCommand", source: lvItem));
            // A "." path binds to the recognizer's own binding context, which it takes from the
            // row, so the command parameter is the row's data item.
            duplicateTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

            // The delete recognizer is a separate instance because each panel needs its own
            // recognizer wired to its own command.
            var deleteTapGestureRecognizer = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            // Same lookup as the duplicate command, but it reads DeleteItemCommand from lvItem's
            // context.
            deleteTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.DeleteItemCommand", source: lvItem));
            // As with duplicate, the parameter is the row's item, so the delete command knows
            // which entry was tapped.
            deleteTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

            // The white outer stack shows in the empty first column, so only the two action panels
            // appear coloured.
            return
                new StackLayout
                {
                    BackgroundColor = Color.White,

                    Children =
                    {
                        new Grid
                        {
                            // Zero spacing keeps the panels flush with each other. The star column
                            // takes whatever width the two 90-unit columns leave: on a 400-unit
                            // row it gets 400 − 90 − 90 = 220.
                            ColumnSpacing = 0,
                            RowSpacing = 0,

                            VerticalOptions = LayoutOptions.FillAndExpand,

                            ColumnDefinitions =
                            {
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                new ColumnDefinition { Width = 90 },
                                new ColumnDefinition { Width = 90 }
                            },

                            Children =
                            {
                                // DUPLICATE
                                {
                                    new StackLayout
                                    {
                                        // FillAndExpand stretches the orange panel, and with it
                                        // the tap area, over the full row height, so a tap
                                        // anywhere in the column fires the duplicate command.
                                        VerticalOptions = LayoutOptions.FillAndExpand,

                                        BackgroundColor = Color.Orange,

                                        GestureRecognizers =
                                        {
                                            duplicateTapGestureRecognizer
                                        },

                                        Children =
                                        {
                                            new Grid
                                            {
                                                // Two equal star rows split the centred grid in
                                                // half. The caption aligns to the bottom of the
                                                // upper row and the icon to the top of the lower
                                                // row, so the two meet at the middle of the panel.
                                                VerticalOptions = LayoutOptions.CenterAndExpand,

                                                RowDefinitions =
                                                {
                                                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                                                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                                                },

                                                Children =
                                                {
                                                    {
                                                        new Label
                                                        {
                                                            // The caption sits at column 0, row 0 of the inner
                                                            // grid; the icon below it takes row 1.
                                                            Text = "DUPLICATE",
                                                            FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                                                            TextColor = Color.White,

                                                            HorizontalTextAlignment = TextAlignment.Center,
                                                            VerticalTextAlignment = TextAlignment.End
                                                        },
                                                        0, 0
                                                    },

                                                    {
                                                        new Label
                                                        {
                                                            // The icon is a text glyph drawn in the font named
                                                            // by the FAProSolidFont resource. Both that resource
                                                            // and PlusCircleIcon are looked up and cast to
                                                            // string while the template is built, so a missing
                                                            // key or a non-string value fails here rather than
                                                            // when the row is drawn.
                                                            FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                                                            FontFamily = (string)Application.Current.Resources["FAProSolidFont"],
                                                            Text = (string)Application.Current.Resources["PlusCircleIcon"],

                                                            TextColor = Color.White,

                                                            HorizontalTextAlignment = TextAlignment.Center,
                                                            VerticalTextAlignment = TextAlignment.Start
                                                        },
                                                        0, 1
                                                    }
                                                }
                                            }
                                        }
                                    },
                                    1, 0
                                },

                                // DELETE
                                {
                                    new StackLayout
                                    {
                                        // The delete panel stretches the same way, making the
                                        // whole crimson column the tap target for the delete
                                        // command.
                                        VerticalOptions = LayoutOptions.FillAndExpand,

                                        BackgroundColor = Color.Crimson,

                                        GestureRecognizers =
                                        {
                                            deleteTapGestureRecognizer
                                        },

                                        Children =
                                        {
                                            new Grid
                                            {
                                                // Same two-row centring as the duplicate panel, so
                                                // captions and icons line up across both buttons.
                                                VerticalOptions = LayoutOptions.CenterAndExpand,

                                                RowDefinitions =
                                                {
                                                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                                                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                                                },

                                                Children =
                                                {
                                                    {
                                                        new Label
                                                        {
                                                            // Small caption text matches the duplicate caption's
                                                            // size and alignment.
                                                            Text = "DELETE",
                                                            FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                                                            TextColor = Color.White,

                                                            HorizontalTextAlignment = TextAlignment.Center,
                                                            VerticalTextAlignment = TextAlignment.End
                                                        },
                                                        0, 0
                                                    },

                                                    {
                                                        new Label
                                                        {
                                                            // Uses the same font resource with the TrashIcon
                                                            // glyph; it has the same build-time dependence on
                                                            // the resource keys as the duplicate icon.
                                                            FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                                                            FontFamily = (string)Application.Current.Resources["FAProSolidFont"],
                                                            Text = (string)Application.Current.Resources["TrashIcon"],

                                                            TextColor = Color.White,

                                                            HorizontalTextAlignment = TextAlignment.Center,
                                                            VerticalTextAlignment = TextAlignment.Start
                                                        },
                                                        0, 1
                                                    }
                                                }
                                            }
                                        }
                                    },
                                    2, 0
                                }
                            }
                        }
                    }
                };
        }
    }
}
