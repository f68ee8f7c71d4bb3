/*
 * Builds in code the swipe content for one item row: a white container holding a three-column
 * grid, with an orange duplicate button and a crimson delete button on the right. Each button is a
 * stack holding a two-row grid, with a caption above an icon glyph taken from application
 * resources, and a single-tap recognizer. Each recognizer's command is bound through the lvItem
 * element's BindingContext, and its parameter is the recognizer's own inherited BindingContext. A
 * tap therefore runs a command on the object behind lvItem and passes it the item shown in that
 * row.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class DirectInvoiceDetailsItemsContentView : ContentView
    {
        /// <summary>
        /// Builds a new view tree and new recognizers on every call, so no two returned trees share
        /// gesture recognizers or their bindings. The tree is returned typed as object.
        /// </summary>
        private object LoadDataTemplate()
        {
            // One tap is enough to fire the bound command.
            var duplicateTap = new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1
            };
            // Because the source is lvItem, the path resolves against that element's
            // BindingContext rather than the row's. The row's BindingContext is the item itself,
            // which does not hold DuplicateItemCommand.
            duplicateTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.DuplicateItemCommand", BindingMode.Default, null, null, null, lvItem));
            // Path "." with no source binds to the recognizer's own BindingContext. It inherits
            // this from the orange StackLayout it is attached to, so the command receives the
            // row's item.
            duplicateTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding(".", BindingMode.Default, null, null, null, null));

            var deleteTap = new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1
            };
            // Resolves DeleteItemCommand on lvItem's BindingContext in the same way. If that
            // property is absent, the binding yields no command and tapping does nothing.
            deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.DeleteItemCommand", BindingMode.Default, null, null, null, lvItem));
            // As with the duplicate tap, the parameter is the row's item, taken from the inherited
            // BindingContext.
            deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding(".", BindingMode.Default, null, null, null, null));

            // The white outer stack is the backdrop for the unused left column of the grid.
            return new StackLayout
            {
                BackgroundColor = Color.White,
                Children =
                {
                    new Grid
                    {
                        // Zero spacing lets the two 90-unit buttons sit directly against each
                        // other, with no white strip between them.
                        ColumnSpacing = 0.0,
                        RowSpacing = 0.0,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        ColumnDefinitions =
                        {
                            new ColumnDefinition
                            {
                                // The star column takes whatever width is left. On a 360-unit-wide
                                // row that is 360 − 90 − 90 = 180, so the buttons fill the
                                // rightmost 180 units. No child is placed in this column.
                                Width = GridLength.Star
                            },
                            new ColumnDefinition
                            {
                                Width = new GridLength(90)
                            },
                            new ColumnDefinition
                            {
                                Width = new GridLength(90)
                            }
                        },
                        Children =
                        {
                            {
                                new StackLayout
                                {
                                    // The stack this belongs to is added to the outer grid by the
                                    // {view, 1, 0} initializer, which places it at left column 1
                                    // and top row 0.
                                    Children =
                                    {
                                        new Grid
                                        {
                                            // CenterAndExpand centres the caption and icon pair
                                            // vertically within the full-height orange stack.
                                            VerticalOptions = LayoutOptions.CenterAndExpand,
                                            RowDefinitions =
                                            {
                                                new RowDefinition
                                                {
                                                    // The two equal star rows split the inner grid in
                                                    // half. The caption is aligned to the bottom of the
                                                    // top row and the icon to the top of the bottom row,
                                                    // so they meet at the middle.
                                                    Height = GridLength.Star
                                                },
                                                new RowDefinition
                                                {
                                                    Height = GridLength.Star
                                                }
                                            },
                                            Children =
                                            {
                                                {
                                                    new Label
                                                    {
                                                        // The caption goes in column 0, row 0 of the inner
                                                        // grid.
                                                        Text = "DUPLICATE",
                                                        FontSize = (Device.GetNamedSize(NamedSize.Small, typeof(Label))),
                                                        TextColor = Color.White,
                                                        HorizontalTextAlignment = TextAlignment.Center,
                                                        VerticalTextAlignment = TextAlignment.End
                                                    },
                                                    0, 0
                                                },
                                                {
                                                    new Label
                                                    {
                                                        // The font and glyph are read from
                                                        // Application.Current.Resources each time a tree is
                                                        // built. A missing key makes the resource indexer
                                                        // throw, and a non-string value makes the cast
                                                        // throw.
                                                        FontSize = (Device.GetNamedSize(NamedSize.Medium, typeof(Label))),
                                                        FontFamily = (string)Application.Current.Resources[ "FAProSolidFont" ],
                                                        Text = (string)Application.Current.Resources[ "PlusCircleIcon" ],
                                                        TextColor = Color.White,
                                                        HorizontalTextAlignment = TextAlignment.Center,
                                                        VerticalTextAlignment = TextAlignment.Start
                                                    },
                                                    0, 1
                                                }
                                            }
                                        }
                                    },
                                    VerticalOptions = LayoutOptions.FillAndExpand,
                                    BackgroundColor = Color.Orange,
                                    GestureRecognizers =
                                    {
                                        duplicateTap
                                    }
                                },
                                1, 0
                            },
                            {
                                new StackLayout
                                {
                                    // The delete stack mirrors the duplicate stack. It is placed
                                    // in column 2 by the {view, 2, 0} initializer and differs only
                                    // in caption, icon key, colour and recognizer.
                                    Children =
                                    {
                                        new Grid
                                        {
                                            // As in the duplicate button, this centres the caption
                                            // and icon vertically within the crimson stack.
                                            VerticalOptions = LayoutOptions.CenterAndExpand,
                                            RowDefinitions =
                                            {
                                                new RowDefinition
                                                {
                                                    // Two equal rows again split the space, with the
                                                    // caption pushed to the bottom of the upper half and
                                                    // the icon to the top of the lower half.
                                                    Height = GridLength.Star
                                                },
                                                new RowDefinition
                                                {
                                                    Height = GridLength.Star
                                                }
                                            },
                                            Children =
                                            {
                                                {
                                                    new Label
                                                    {
                                                        // Caption placed at column 0, row 0 of the delete
                                                        // button's inner grid.
                                                        Text = "DELETE",
                                                        FontSize = (Device.GetNamedSize(NamedSize.Small, typeof(Label))),
                                                        TextColor = Color.White,
                                                        HorizontalTextAlignment = TextAlignment.Center,
                                                        VerticalTextAlignment = TextAlignment.End
                                                    },
                                                    0, 0
                                                },
                                                {
                                                    new Label
                                                    {
                                                        // The trash glyph uses the same resource font as the
                                                        // plus icon, and the same lookup rules apply. A
                                                        // missing key or a non-string value throws during
                                                        // construction.
                                                        FontSize = (Device.GetNamedSize(NamedSize.Medium, typeof(Label))),
                                                        FontFamily = (string)Application.Current.Resources[ "FAProSolidFont" ],
                                                        Text = (string)Application.Current.Resources[ "TrashIcon" ],
                                                        TextColor = Color.White,
                                                        HorizontalTextAlignment = TextAlignment.Center,
                                                        VerticalTextAlignment = TextAlignment.Start
                                                    },
                                                    0, 1
                                                }
                                            }
                                        }
                                    },
                                    VerticalOptions = LayoutOptions.FillAndExpand,
                                    BackgroundColor = Color.Crimson,
                                    GestureRecognizers =
                                    {
                                        deleteTap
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
