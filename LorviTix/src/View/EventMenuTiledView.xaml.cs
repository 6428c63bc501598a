/*
 * Lays out the event menu as a two-column grid of tiles each time the page appears, using only the
 * menu items that are not hidden. Rows alternate between one full-width tile and a pair of
 * half-width tiles. When the visible count leaves a remainder of two after groups of three, the
 * last two tiles share a row instead of the final tile spanning alone. Tapping a tile runs the
 * view model's selection command with that tile's item.
 */
using System;
using System.Linq;
using LorviTix.UI;
using LorviTix.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventMenuTiledView : EventPageViewBase
    {
        /// <summary>
        /// Fixed height given to every grid row, whether it holds one tile or two.
        /// </summary>
        private const int MENU_TILE_HEIGHT = 150;

        public EventMenuTiledView()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The menu is rebuilt on every appearance, so it reflects any change in which items
            // are hidden since the last visit.
            BuildMenu();
        }

        private void BuildMenu()
        {
            EventMenuTiledViewModel vm = BindingContext as EventMenuTiledViewModel;
            // Without the expected view model there is nothing to lay out, and the grid keeps
            // whatever it held before.
            if (vm == null) return;

            vm.OnMenuVisible();

            int row = 0;
            bool firstHalfDone = false, half = false;
            int numMenus = vm.MenuItems.Where(p => !p.IsPageHidden).Count();
            // Tiles come in groups of three: one full-width tile, then a pair. For example, 5
            // items gives 5 % 3 == 2, so the last two items pair up.
            bool lastSingle = numMenus % 3 == 2;
            int itemcount = 0;
            // Clearing first stops a repeat appearance from adding the same tiles a second time.
            menuGrid.Children.Clear();
            foreach (IDataUpdatePageViewModel p in vm.MenuItems.Where(p => !p.IsPageHidden))
            {
                MenuTile menuTile = new MenuTile()
                {
                    BindingContext = p
                };

                menuTile.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = vm.ItemSelectedCommand,
                    CommandParameter = p,
                    BindingContext = vm
                });

                menuGrid.Children.Add(menuTile);

                Grid.SetRow(menuTile, row);
                // Even rows hold full-width tiles and odd rows hold pairs, which `half` fills left
                // then right.
                if (row % 2 == 0)
                {
                    // Tracing 5 items: item 0 spans row 0, items 1 and 2 pair in row 1, and items
                    // 3 and 4 (itemcount 3 ≥ 3) pair in row 2.
                    if (!lastSingle || itemcount < numMenus - 2)
                    {
                        Grid.SetColumnSpan(menuTile, 2);
                        row++;
                    }
                    else
                    {
                        if (firstHalfDone)
                        {
                            Grid.SetColumn(menuTile, 1);
                            firstHalfDone = false;
                            row++;
                        }
                        else
                        {
                            firstHalfDone = true;
                        }
                    }
                }
                else
                {
                    if (half)
                    {
                        Grid.SetColumn(menuTile, 1);
                        half = false;
                        row++;
                    }
                    else
                    {
                        half = true;
                    }
                }
                itemcount++;
            }

            menuGrid.ColumnDefinitions.Clear();
            menuGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });
            menuGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });
            menuGrid.RowDefinitions.Clear();
            // `row` ends one past the last row that was filled, so this creates row + 1
            // definitions.
            for (int i = 0; i <= row; i++)
            {
                menuGrid.RowDefinitions.Add(new RowDefinition() { Height = MENU_TILE_HEIGHT });
            }
        }
    }
}
