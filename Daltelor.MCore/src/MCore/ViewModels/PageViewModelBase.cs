/*
 * Base view model for pages that holds the title, toolbar and page state the page binds to: title
 * text, visibility flags for toolbar buttons, busy and searching flags, a cart count and the
 * commands behind those buttons. The constructor wires each command to an overridable handler.
 * Every handler except Back is empty for subclasses to fill in, and Back navigates back through
 * the navigation service resolved with DependencyService. Busy and searching each keep a pair of
 * opposite flags that their setters hold in step. Setting PageScrollY runs OnScrollY, which
 * shrinks the title font and toolbar height from their maximums to their minimums as the page
 * scrolls.
 */
using Daltelor.MCore.Interfaces;
using Xamarin.Forms;
using System.Windows.Input;
using System;

namespace Daltelor.MCore.ViewModels
{
    public abstract class PageViewModelBase : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Starts true so that it is the opposite of _isPageBusy, which starts false; the busy pair
        /// relies on the two flags always disagreeing.
        /// </summary>
        private bool _isNotPageBusy = true;
        private bool _isNotPageSearching = true;
        private double _minTitleFontSize = 22;
        private double _maxTitleFontSize = 40;
        private double _minToolbarHeight = 56;
        private double _maxToolbarHeight = 90;
        private double _toolbarMaxScrollY = 90;
        /// <summary>
        /// The title font starts at the maximum of 40, which matches the unscrolled state that
        /// OnScrollY produces.
        /// </summary>
        private double _titleFontSize = 40;
        /// <summary>
        /// The toolbar height starts at 60, not at the maximum, and stays there until PageScrollY
        /// is first set.
        /// </summary>
        private double _toolbarHeightRequest = 60;

        private Page _currentPage;
        private string _title;
        private string _titleIcon;
        private string _subTitle;

        private bool _isSubTitleVisible;
        private bool _isTitleIconVisible;
        private bool _isBackVisible;
        private bool _isGridViewVisible;
        private bool _isLinearViewVisible;
        private bool _isNewVisible;
        private bool _isFilterVisible;
        private bool _isCartVisible;
        private bool _isSaveVisible;
        private bool _isEditVisible;

        private bool _isPageBusy;
        private bool _isPageSearching;

        private bool _isLoaded;
        private bool _isFilterApplied;

        private double _toolbarMinScrollY;
        private double _pageScrollX;
        private double _pageScrollY;

        int _cartItemsCount;
        #endregion

        #region Properties

        public virtual Page ThisPage
        {
            get { return _currentPage; }
            set { this.SetProperty(ref _currentPage, value); }
        }

        public virtual string Title
        {
            get { return _title; }
            set { this.SetProperty(ref _title, value); }
        }

        public virtual string TitleIcon
        {
            get { return _titleIcon; }
            set { this.SetProperty(ref _titleIcon, value); }
        }

        public virtual string SubTitle
        {
            get { return _subTitle; }
            set
            {
                // IsSubTitleVisible is derived from SubTitle, so it is raised again only when
                // SubTitle actually changes.
                if (this.SetProperty(ref _subTitle, value))
                {
                    this.OnPropertyChanged(nameof(IsSubTitleVisible));
                }
            }
        }


        public virtual bool IsSubTitleVisible
        {
            // Visibility comes from SubTitle alone: null, empty or whitespace text gives false.
            get { return !string.IsNullOrWhiteSpace(SubTitle); }
            set { this.SetProperty(ref _isSubTitleVisible, value); }
        }

        public virtual bool IsTitleIconVisible
        {
            get { return _isTitleIconVisible; }
            set { this.SetProperty(ref _isTitleIconVisible, value); }
        }


        public virtual bool IsBackVisible
        {
            get { return _isBackVisible; }
            set { this.SetProperty(ref _isBackVisible, value); }
        }


        public virtual bool IsGridViewVisible
        {
            get { return _isGridViewVisible; }
            set { this.SetProperty(ref _isGridViewVisible, value); }
        }

        public virtual bool IsLinearViewVisible
        {
            get { return _isLinearViewVisible; }
            set { this.SetProperty(ref _isLinearViewVisible, value); }
        }

        public virtual bool IsNewVisible
        {
            get { return _isNewVisible; }
            set { this.SetProperty(ref _isNewVisible, value); }
        }

        public virtual bool IsFilterVisible
        {
            get { return _isFilterVisible; }
            set { this.SetProperty(ref _isFilterVisible, value); }
        }

        public virtual bool IsCartVisible
        {
            get { return _isCartVisible; }
            set { this.SetProperty(ref _isCartVisible, value); }
        }

        public virtual bool IsSaveVisible
        {
            get { return _isSaveVisible; }
            set { this.SetProperty(ref _isSaveVisible, value); }
        }

        public virtual bool IsEditVisible
        {
            get { return _isEditVisible; }
            set { this.SetProperty(ref _isEditVisible, value); }
        }

        public virtual bool IsPageBusy
        {
            get { return _isPageBusy; }
            set
            {
                // Setting IsPageBusy to true changes the field and then sets IsNotPageBusy to
                // false, which sets IsPageBusy to true again. That inner SetProperty finds the
                // value unchanged and returns false, which ends the recursion after one round.
                if (this.SetProperty(ref _isPageBusy, value))
                {
                    IsNotPageBusy = !_isPageBusy;
                }
            }
        }
        public virtual bool IsNotPageBusy
        {
            get { return _isNotPageBusy; }
            set
            {
                // Mirrors IsPageBusy; the recursion stops for the same reason, because the second
                // SetProperty sees no change.
                if (this.SetProperty(ref _isNotPageBusy, value))
                {
                    IsPageBusy = !_isNotPageBusy;
                }
            }
        }
        public virtual bool IsPageSearching
        {
            get { return _isPageSearching; }
            set
            {
                // The searching pair works the same way as the busy pair: each setter flips the
                // other flag, and the loop ends when a value is already equal.
                if (this.SetProperty(ref _isPageSearching, value))
                {
                    IsNotPageSearching = !_isPageSearching;
                }
            }
        }
        public bool IsNotPageSearching
        {
            get { return _isNotPageSearching; }
            set
            {
                if (this.SetProperty(ref _isNotPageSearching, value))
                {
                    IsPageSearching = !_isNotPageSearching;
                }
            }
        }

        public virtual bool IsLoaded
        {
            get { return _isLoaded; }
            set { this.SetProperty(ref _isLoaded, value); }
        }

        public virtual bool IsFilterApplied
        {
            get { return _isFilterApplied; }
            set { this.SetProperty(ref _isFilterApplied, value); }
        }
        public virtual ICommand BackCommand { get; private set; }

        public virtual ICommand GridViewCommand { get; private set; }

        public virtual ICommand LinearViewCommand { get; private set; }

        public virtual ICommand NewCommand { get; private set; }

        public virtual ICommand FilterCommand { get; private set; }

        public virtual ICommand CartCommand { get; private set; }

        public virtual ICommand SaveCommand { get; private set; }

        public virtual ICommand EditCommand { get; private set; }

        public virtual int CartItemsCount
        {
            get { return _cartItemsCount; }
            set
            {
                // Uses a hand-written equality check instead of SetProperty because two
                // notifications are needed: IsCartItemsCountVisible is derived from this count.
                if (_cartItemsCount != value)
                {
                    _cartItemsCount = value;
                    this.OnPropertyChanged(nameof(CartItemsCount));
                    this.OnPropertyChanged(nameof(IsCartItemsCountVisible));
                }
            }
        }

        public double MinTitleFontSize
        {
            get { return _minTitleFontSize; }
            set { this.SetProperty(ref _minTitleFontSize, value); }
        }
        public double MaxTitleFontSize
        {
            get { return _maxTitleFontSize; }
            set { this.SetProperty(ref _maxTitleFontSize, value); }
        }

        public double MinToolbarHeight
        {
            get { return _minToolbarHeight; }
            set { this.SetProperty(ref _minToolbarHeight, value); }
        }
        public double MaxToolbarHeight
        {
            get { return _maxToolbarHeight; }
            set { this.SetProperty(ref _maxToolbarHeight, value); }
        }

        public double ToolbarMinScrollY
        {
            get { return _toolbarMinScrollY; }
            set { this.SetProperty(ref _toolbarMinScrollY, value); }
        }
        public double ToolbarMaxScrollY
        {
            get { return _toolbarMaxScrollY; }
            set { this.SetProperty(ref _toolbarMaxScrollY, value); }
        }

        public virtual double PageScrollX
        {
            get { return _pageScrollX; }
            set { this.SetProperty(ref _pageScrollX, value); }
        }
        public virtual double PageScrollY
        {
            get { return _pageScrollY; }
            set
            {
                // OnScrollY runs on every assignment, even when SetProperty finds the value
                // unchanged, so the title and toolbar sizes are recomputed each time.
                this.SetProperty(ref _pageScrollY, value);
                OnScrollY();
            }
        }

        public virtual double TitleFontSize
        {
            get { return _titleFontSize; }
            set { this.SetProperty(ref _titleFontSize, value); }
        }
        public virtual double ToolbarHeight
        {
            get { return _toolbarHeightRequest; }
            set { this.SetProperty(ref _toolbarHeightRequest, value); }
        }

        public virtual bool IsCartItemsCountVisible
        {
            // True only for positive counts; zero or a negative count hides the badge.
            get { return _cartItemsCount > 0; }
        }
        #endregion

        #region Contrustors

        public PageViewModelBase()
        {
            // Back, GridView, LinearView, Save and Edit have no CanExecute and are always enabled.
            BackCommand = new Command(OnBackCommand);
            GridViewCommand = new Command(OnSwitchToGridViewCommand);
            LinearViewCommand = new Command(OnSwitchToLinearViewCommand);
            // New, Filter and Cart use the parameterless CanExecute, so they report disabled while
            // IsPageBusy is true.
            NewCommand = new Command(OnNewCommand, CanExecute);
            FilterCommand = new Command(OnFilterCommand, CanExecute);
            CartCommand = new Command(OnCartCommand, CanExecute);
            SaveCommand = new Command(OnSaveCommand);
            EditCommand = new Command(OnEditCommand);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Creates the page's own commands; called from the constructors of pages that have them.
        /// </summary>
        protected virtual void InitCommands()
        {
        }

        /// <summary>
        /// The busy state is the only condition checked; subclasses can override this to add their
        /// own.
        /// </summary>
        protected virtual bool CanExecute()
        {
            return !this.IsPageBusy;
        }

        /// <summary>
        /// The data argument is ignored; the result depends only on IsPageBusy.
        /// </summary>
        protected virtual bool CanExecute<T>(T data)
        {
            return !this.IsPageBusy;
        }

        /// <summary>
        /// Declared async void so that it can serve as a Command action; the navigation service is
        /// looked up through DependencyService each time it runs.
        /// </summary>
        protected virtual async void OnBackCommand()
        {
            INavigationService navService =
                               DependencyService.Get<INavigationService>();
            await navService.NavigateBackAsync(true);
        }


        /// <summary>
        /// Overridable handlers bound by the constructor; they do nothing unless a subclass
        /// overrides them.
        /// </summary>
        public virtual void OnCartCommand()
        {
        }

        public virtual void OnSwitchToGridViewCommand()
        {
        }

        public virtual void OnSwitchToLinearViewCommand()
        {
        }

        public virtual void OnNewCommand()
        {
        }

        public virtual void OnFilterCommand()
        {
        }

        public virtual void OnSaveCommand()
        {
        }
        public virtual void OnEditCommand()
        {
        }
        
        /// <summary>
        /// Maps scroll position to sizes in three bands. At or below ToolbarMinScrollY the sizes
        /// are at their maximums, at or above ToolbarMaxScrollY they are at their minimums, and in
        /// between they are interpolated linearly.
        /// </summary>
        void OnScrollY()
        {
            // With the defaults (minimum scroll 0), any scroll at or above the top, including a
            // negative overscroll, gives font 40 and toolbar 90.
            if (PageScrollY <= ToolbarMinScrollY)
            {
                this.TitleFontSize = MaxTitleFontSize;
                this.ToolbarHeight = MaxToolbarHeight;
                return;
            }
            else if (PageScrollY < ToolbarMaxScrollY)
            {
                // For example, with the defaults (0 to 90) and a scroll of 45, scrollBalance is
                // 0.5. The title becomes 40 − (40 − 22) × 0.5 = 31 and the toolbar becomes 90 −
                // (90 − 56) × 0.5 = 73.
                double scrollBalance = (PageScrollY - ToolbarMinScrollY) / (ToolbarMaxScrollY - ToolbarMinScrollY);
                double titleHeight = (MaxTitleFontSize - MinTitleFontSize) * scrollBalance;
                double toolbarHeight = (MaxToolbarHeight - MinToolbarHeight) * scrollBalance;

                this.TitleFontSize = MaxTitleFontSize - titleHeight;
                this.ToolbarHeight = MaxToolbarHeight - toolbarHeight;
                return;
            }
            // At or beyond ToolbarMaxScrollY (90 by default) the sizes settle at font 22 and
            // toolbar 56.
            this.TitleFontSize = MinTitleFontSize;
            this.ToolbarHeight = MinToolbarHeight;
        }

        #endregion
    }
}
