using System;
using System.Collections.Generic;
using Braletor.Galrovio.Tools.Interfaces;
using Braletor.Galrovio.Tools.IoC;
using Braletor.Galrovio.Tools.IoC.Extensions;
using Braletor.Galrovio.UI.Controls.PagerControl;
using Xunit;

namespace Galrovio.Tests.UI
{
    public class PagerViewModelTests
    {
        private class InlineDispatcher : IDispatcherService
        {
            public void DispatcherInvoke(Action action) => action();
        }

        private static PagerViewModel CreatePager(int items)
        {
            SimpleContainer.Container.Singleton<IDispatcherService>(new InlineDispatcher());
            var pager = new PagerViewModel();
            pager.OnInitialized();
            pager.ItemsCount = items;
            return pager;
        }

        [Fact]
        public void PagesWindowFollowsTheCurrentPageBetweenFirstAndLast()
        {
            var pager = CreatePager(301);

            Assert.Equal(11, pager.PageCount);
            Assert.Equal(5, pager.DisplayPageCount);
            Assert.Equal(new List<int> { 2, 3, 4, 5, 6 }, pager.PageArray);
            Assert.False(pager.FoldPagesFront);
            Assert.True(pager.FoldPagesAfter);

            pager.CurrentPage = 6;
            Assert.Equal(new List<int> { 4, 5, 6, 7, 8 }, pager.PageArray);
            Assert.True(pager.FoldPagesFront);
            Assert.True(pager.FoldPagesAfter);

            pager.CurrentPage = 50;
            Assert.Equal(11, pager.CurrentPage);
            Assert.Equal(new List<int> { 6, 7, 8, 9, 10 }, pager.PageArray);
            Assert.False(pager.FoldPagesAfter);
            Assert.False(pager.HasNextPage);

            pager.CurrentPage = 0;
            Assert.Equal(1, pager.CurrentPage);
            Assert.False(pager.HasPrevPage);

            // Fewer items take the current page back to the new last page.
            pager.CurrentPage = 8;
            pager.ItemsCount = 61;
            Assert.Equal(3, pager.CurrentPage);
            Assert.False(pager.HasNextPage);
        }

        [Fact]
        public void FewPagesGiveANarrowerWindowWithoutFolds()
        {
            var pager = CreatePager(61);

            Assert.Equal(3, pager.PageCount);
            Assert.Equal(new List<int> { 2 }, pager.PageArray);
            Assert.False(pager.FoldPagesFront);
            Assert.False(pager.FoldPagesAfter);
        }

        [Fact]
        public void PageCommandsReportTheClampedPage()
        {
            var pager = CreatePager(90);
            var paged = new List<int>();
            pager.PagingAction = paged.Add;

            pager.NextPageCommand.Execute(null);
            pager.SwitchPageCommand.Execute("7");
            pager.SwitchPageCommand.Execute(" ");

            Assert.Equal(new List<int> { 2, 3, 1 }, paged);
            Assert.False(pager.PreviousPageCommand.CanExecute(null));
            Assert.True(pager.NextPageCommand.CanExecute(null));
        }
    }
}
