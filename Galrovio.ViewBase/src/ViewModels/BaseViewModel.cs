/*
 * Common base for page view models. It gives each instance a Guid Id, offers lifecycle hooks for
 * subclasses to override, gets and sets properties by name through reflection, and has helpers
 * that marshal work to the UI thread. IsLoading is not stored locally; it forwards to the shared
 * LoadingService counter, so every true must be paired with a false. RunWithLoading does that
 * pairing around an async task. The dispatcher service is resolved lazily from Container on first
 * use.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Braletor.Galrovio.Tools.Interfaces;
using Braletor.Galrovio.UI.Entities;
using Braletor.Galrovio.UI.Interfaces;
using Braletor.Galrovio.UI.Services;

namespace Braletor.Galrovio.UI.ViewModels
{
    /// <summary>
    /// 页面ViewMode需继承此类
    /// </summary>
    public abstract class BaseViewModel : ObservableObject, IViewModel, IRefreshable
    {
        private IDispatcherService _dispatcherService;
        public abstract string Name { get; }

        protected BaseViewModel()
        {
            // A new Guid string per instance, so two instances of the same type still get
            // different Ids.
            Id = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// 组件Id
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// 页面加载标记
        /// </summary>
        public bool IsLoading
        {
            get
            {
                return LoadingService.Service.Loading;
            }
            set
            {
                // Because the counter is shared, setting true while another operation is already
                // loading leaves Loading unchanged, and no PropertyChanged is raised.
                var oldValue = LoadingService.Service.Loading;

                LoadingService.Service.Loading = value;

                if (oldValue != LoadingService.Service.Loading)

                    OnPropertyChanged(nameof(IsLoading));
            }
        }

        /// <summary>
        /// 显示ViewModel内容的View
        /// </summary>
        public IView View
        {
            get;
            set;
        }

        /// <summary>
        /// 主UI线程的工具
        /// </summary>
        protected IDispatcherService DispatcherService
        {
            // Resolved on first access and cached in _dispatcherService afterwards.
            get { return _dispatcherService ?? (_dispatcherService = Container.GetService<IDispatcherService>()); }
        }

        /// <summary>
        /// 动态获取ViewModel属性
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public object GetProperty(string propertyName)
        {
            // Only public properties are found by name; an unknown name returns null rather than
            // throwing.
            return GetType().GetProperty(propertyName)?.GetValue(this, null);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public virtual void OnInitialized()
        {
        }

        /// <summary>
        /// 页面加载完成事件
        /// </summary>
        public virtual void OnLoaded()
        {
        }

        /// <summary>
        /// 页面卸载事件
        /// </summary>
        public virtual void OnUnloaded()
        {
        }

        /// <summary>
        /// 刷新页面
        /// </summary>
        public virtual void Refresh()
        {
        }

        /// <inheritdoc />
        public virtual void RefreshToFirstPage()
        {
            // By default, going back to the first page is just a plain Refresh.
            Refresh();
        }

        /// <summary>
        /// 动态设置ViewModel属性
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        public void SetProperty(string propertyName, object value)
        {
            // An unknown name is silently ignored; the value must be assignable to the property's
            // type.
            GetType().GetProperty(propertyName)?.SetValue(this, value, null);
        }

        /// <summary>
        /// 在UI线程上执行action,预防跨线程调用
        /// </summary>
        /// <param name="action"></param>
        public void TryInvoke(Action action)
        {
            DispatcherService.DispatcherInvoke(action);
        }

        /// <summary>
        /// 带loading的
        /// </summary>
        /// <returns></returns>
        public async Task RunWithLoading(Func<Task> task)
        {
            try
            {
                IsLoading = true;
                // Exceptions from the task are passed to Error and not rethrown. The finally block
                // always sets false, keeping the shared counter balanced.
                await task();
            }
            catch (Exception e)
            {
                Error(e);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// 通知命令的可执行状态改变
        /// </summary>
        protected void RaiseCanExecuteChanged(ICommand command)
        {
            // Only commands implementing IRaiseCanExecuteChanged are notified, and the call is
            // dispatched through DispatcherService.
            TryInvoke(() => (command as IRaiseCanExecuteChanged)?.RaiseCanExecuteChanged());
        }

        /// <summary>
        /// 通知存执行的命令改变
        /// </summary>
        protected void RaiseCanExecuteChanged(params ICommand[] commands)
        {
            // A null array is ignored; each command is dispatched separately.
            commands?.ToList().ForEach(RaiseCanExecuteChanged);
        }
    }
}
