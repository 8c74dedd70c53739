/*
 * Drives a numbered pager. ItemsCount and PageCapacity give PageCount, which bounds CurrentPage
 * and sets how many middle page numbers are shown. Each change to the current page or to the page
 * count rebuilds PageArray, the window of pages shown between the first and last page, and
 * PageArray sets the fold flags for hidden pages on either side. The commands exist only after
 * OnInitialized. Page switches go through SwitchPageCommand, which clamps the page, calls
 * PagingAction and pushes the page to the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Braletor.Galrovio.UI.Attributes;
using Braletor.Galrovio.UI.Commands;
using Braletor.Galrovio.UI.ViewModels;

namespace Braletor.Galrovio.UI.Controls.PagerControl
{
    [TargetView(typeof(Pager))]
    public class PagerViewModel : BaseViewModel
    {
        private int _displayPageCount;
        private bool _foldPagesAfter;
        private bool _foldPagesFront;
        private bool _hasNextPage;
        private bool _hasPrevPage;
        private int _itemsCount;
        private int _maxDisplayPageCount;
        private List<int> _pageArray;
        private int _pageCapacity;
        private Action<int> _pagingAction;

        /// <summary>
        /// Pages are 1-based; DecidePageArray starts its window at 2 or later, so this page is
        /// never in PageArray.
        /// </summary>
        public int FirstPage { get; } = 1;

        public PagerModel Model { get; } = new PagerModel();

        public override string Name { get; } = "Pager";

        /// <summary>
        /// MaxDisplayPageCount is set before PageCapacity so the PageCount recalculation already
        /// sees the cap; with no items PageCount is 0 and PageArray is empty.
        /// </summary>
        public PagerViewModel()
        {
            MaxDisplayPageCount = 5;
            PageCapacity = 30;
            ShowGoToPageComponentsOnPageCount = pageCount => false;
        }

        public int CurrentPage
        {
            get { return Model.CurrentPage; }
            set
            {
                // Upper bound first, lower bound last, so with PageCount 0 the page ends up as
                // FirstPage (1), not 0.
                var res = value;
                if (res > Model.PageCount)
                    res = Model.PageCount;
                if (res < FirstPage)
                    res = FirstPage;
                Model.CurrentPage = res;
                DecidePageArray();
                OnPropertyChanged(nameof(CurrentPage));
                OnPropertyChanged(nameof(HasPrevPage));
                OnPropertyChanged(nameof(HasNextPage));

                RaiseCanExecuteChanged(PreviousPageCommand, NextPageCommand);
            }
        }

        public int DisplayPageCount
        {
            get { return _displayPageCount; }
            private set
            {
                _displayPageCount = value;
                DecidePageArray();
                OnPropertyChanged(nameof(DisplayPageCount));
            }
        }

        /// <summary>
        /// 是否在后续页前折叠. true => ...
        /// </summary>
        public bool FoldPagesAfter
        {
            get { return _foldPagesAfter; }
            set
            {
                _foldPagesAfter = value;
                OnPropertyChanged(nameof(FoldPagesAfter));
            }
        }

        /// <summary>
        /// 是否在之前页中折叠. true => ...
        /// </summary>
        public bool FoldPagesFront
        {
            get { return _foldPagesFront; }
            set
            {
                _foldPagesFront = value;
                OnPropertyChanged(nameof(FoldPagesFront));
            }
        }

        public bool HasItems => ItemsCount > 0;

        /// <summary>
        /// Evaluates to CurrentPage &lt; PageCount and keeps the latest result in _hasNextPage;
        /// HasPrevPage does the same against FirstPage.
        /// </summary>
        public bool HasNextPage =>
            _hasNextPage == (CurrentPage < PageCount) ? _hasNextPage : (_hasNextPage = (CurrentPage < PageCount));

        public bool HasPrevPage =>
            _hasPrevPage == (CurrentPage > FirstPage) ? _hasPrevPage : (_hasPrevPage = (CurrentPage > FirstPage));

        public int ItemsCount
        {
            get { return _itemsCount; }
            set
            {
                _itemsCount = value;
                // Example: 61 items at 30 per page gives ceil(2.03) = 3 pages; 0 items gives 0
                // pages.
                PageCount = (int) Math.Ceiling(value*1d/PageCapacity);
                OnPropertyChanged(nameof(HasItems));
            }
        }

        public int MaxDisplayPageCount
        {
            get { return _maxDisplayPageCount; }
            set
            {
                _maxDisplayPageCount = value;
                // This only shrinks the window; a higher cap takes effect the next time PageCount
                // is set.
                if (_maxDisplayPageCount < DisplayPageCount)
                    DisplayPageCount = _maxDisplayPageCount;
            }
        }

        public ICommand NextPageCommand { get; private set; }

        public List<int> PageArray
        {
            get { return _pageArray; }
            private set
            {
                _pageArray = value;
                if (_pageArray.Count > 0)
                {
                    // A side folds only when at least one page lies between the window and that
                    // end; window 5..9 of 10 pages folds the front (4 > 1) but not the end (10 <
                    // 10 is false).
                    FoldPagesFront = _pageArray.FirstOrDefault() - 1 > FirstPage;
                    FoldPagesAfter = _pageArray.LastOrDefault() + 1 < PageCount;
                }
                else
                    FoldPagesFront = FoldPagesAfter = false;
                OnPropertyChanged(nameof(PageArray));
            }
        }

        public int PageCapacity
        {
            get { return _pageCapacity; }
            set
            {
                _pageCapacity = value;
                PageCount = (int) Math.Ceiling(ItemsCount*1d/value);
                OnPropertyChanged(nameof(PageCapacity));
            }
        }

        public int PageCount
        {
            get { return Model.PageCount; }
            set
            {
                Model.PageCount = value;
                // Window size is PageCount minus the first and last page, floored at 0 and capped
                // by MaxDisplayPageCount: 10 pages give 5, 4 pages give 2, 1 page gives 0.
                var tmp = PageCount - 2;
                DisplayPageCount = tmp < MaxDisplayPageCount ? tmp < 0 ? 0 : tmp : MaxDisplayPageCount;
                // Pulls the current page back when the count drops below it; the CurrentPage
                // setter then raises a value of 0 to 1.
                if (Model.CurrentPage > value)
                    CurrentPage = value;
                OnPropertyChanged(nameof(ShowLastPage));
                OnPropertyChanged(nameof(PageCount));
                OnPropertyChanged(nameof(HasNextPage));
                OnPropertyChanged(nameof(HasPrevPage));
                OnPropertyChanged(nameof(ShowPageJumper));

                RaiseCanExecuteChanged(PreviousPageCommand, NextPageCommand);
            }
        }

        public Action<int> PagingAction
        {
            get { return _pagingAction; }
            set
            {
                _pagingAction = value;
                OnPropertyChanged(nameof(PagingAction));
            }
        }

        public ICommand PreviousPageCommand { get; private set; }

        public Func<int, bool> ShowGoToPageComponentsOnPageCount { get; set; }

        public bool ShowLastPage => PageCount > FirstPage;

        /// <summary>
        /// A null predicate shows the jumper; the constructor's default predicate hides it.
        /// </summary>
        public bool ShowPageJumper => ShowGoToPageComponentsOnPageCount?.Invoke(PageCount) ?? true;

        public ICommand SwitchPageCommand { get; private set; }

        public override void OnInitialized()
        {
            CurrentPage = FirstPage;

            SwitchPageCommand = new DelegateCommand(parameter =>
            {
                // A blank parameter means FirstPage. Other values are clamped by the CurrentPage
                // setter, so PagingAction and the view get the clamped page.
                var page = string.IsNullOrWhiteSpace(parameter.ToString())
                    ? FirstPage
                    : Convert.ToInt32(parameter);
                CurrentPage = page;
                PagingAction?.Invoke(CurrentPage);
                ((dynamic) View).CurrentPage = CurrentPage;
            }, null);

            // Previous and next delegate to SwitchPageCommand to share its clamping, callback and
            // view update.
            PreviousPageCommand = new DelegateCommand(
                parameter => { SwitchPageCommand?.Execute(CurrentPage - 1); },
                parameter => HasPrevPage);

            NextPageCommand = new DelegateCommand(
                parameter => { SwitchPageCommand?.Execute(CurrentPage + 1); },
                parameter => HasNextPage);
        }

        private void DecidePageArray()
        {
            // Centres the window on CurrentPage, then clamps its start to
            // 2..PageCount-DisplayPageCount. Example with 10 pages and 5 shown: page 7 gives start
            // 5, pages 5..9; page 1 gives -1, raised to 2, pages 2..6.
            var mid = CurrentPage - DisplayPageCount/2;
            if (mid < 2) mid = 2;
            if (mid > (PageCount - DisplayPageCount)) mid = PageCount - DisplayPageCount;
            var resList = new List<int>();
            for (var i = 0; i < DisplayPageCount; i++)
                resList.Add(i + mid);
            PageArray = resList;
        }
    }
}
