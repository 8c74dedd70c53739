using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Braletor.Galrovio.Core.Entities.Misc;
using Braletor.Galrovio.Core.Interfaces;
using Braletor.Galrovio.Revit.FailuresPreprocessors;
using Braletor.Galrovio.Revit.Interfaces;
using Braletor.Galrovio.Revit.Options;
using Braletor.Galrovio.Revit.Plugin.Entities;
using Braletor.Galrovio.Revit.Plugin.Interfaces;
using Braletor.Galrovio.Revit.UI;
using Braletor.Galrovio.Tools.Exceptions;
using Braletor.Galrovio.Tools.Serialization;
using Braletor.Galrovio.Tools.Storage;
using Braletor.Galrovio.Tools.Windows;
using Braletor.Galrovio.UI.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Braletor.Galrovio.Revit.Entities;
using DocumentExtensions = Braletor.Galrovio.Revit.Extensions.DocumentExtensions;
using UIApplicationExtensions = Braletor.Galrovio.Revit.Extensions.UIApplicationExtensions;
using Braletor.Galrovio.Revit.UI.Extensions;

namespace Braletor.Galrovio.Revit.Plugin.Commands
{
    /// <summary>
    /// 所有CAD命令的抽象基类
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public abstract class GalrovioRevitCommand
        : RevitContextObject, ICommand, IExternalEventHandler, IExternalCommand, IRaiseCanExecuteChanged, IUIConfig, IDisposable
    {
        /// <summary>
        /// One entry per transaction in the current step, where true marks a failure. The list is
        /// cleared at the start of each step. If any entry is true, the whole group rolls back. An
        /// empty list counts as success.
        /// </summary>
        private List<bool> HasErrors { get; } = new List<bool>();

        #region Fields and properties

        private IApplicationService _applicationService;
        private ICADCommandObserver _cadCommandObserver;
        private List<CommandExecutionData> _commandExecutionDatas;
        private IExceptionHandler _exceptionHandler;
        private IExternalEventService _externalEventService;
        private RevitWindow _revitMainWindow;
        private Window _window;

        /// <inheritdoc />
        public ICADCommandObserver CADCommandObserver
        {
            // Resolved from the container on first use and then cached.
            get { return _cadCommandObserver ?? (_cadCommandObserver = Container.GetService<ICADCommandObserver>()); }
        }

        /// <inheritdoc />
        public bool IsPausing
        {
            get { return StateMachine.IsPausing; }
        }

        /// <summary>
        /// 获取一个值，指示此命令是否正在执行中
        /// </summary>
        public bool IsRunning { get; private set; }

        public DateTime WindowDestroyTime { get; set; }

        /// <summary>
        ///  闺见简单命令反馈服务接口
        /// </summary>
        protected IApplicationService ApplicationService
        {
            get { return _applicationService ?? (_applicationService = Container.GetService<IApplicationService>()); }
        }

        /// <summary>
        /// 异常处理器
        /// </summary>
        protected IExceptionHandler ExceptionHandler
        {
            get { return _exceptionHandler ?? (_exceptionHandler = Container.GetService<IExceptionHandler>()); }
        }

        /// <summary>
        /// 获取命令执行的次数
        /// </summary>
        protected int ExecutionCount { get; private set; }

        /// <summary>
        /// 获取外部事件服务管理器
        /// </summary>
        protected IExternalEventService ExternalEventService
        {
            get
            {
                return _externalEventService ?? (_externalEventService = Container.GetService<IExternalEventService>());
            }
        }

        protected RevitWindow RevitMainWindow
        {
            get { return _revitMainWindow ?? (_revitMainWindow = Container.GetService<RevitWindow>()); }
        }

        protected Selection Selection
        {
            get { return ActiveUIDocument.Selection; }
        }

        private List<CommandExecutionData> CommandExecutionDatas
        {
            get { return _commandExecutionDatas ?? (_commandExecutionDatas = new List<CommandExecutionData>()); }
        }

        /// <summary>
        /// Records why the running step is being interrupted. OnOperationCancelled reads it once
        /// the Escape-driven cancel arrives.
        /// </summary>
        private CommandStateMachine StateMachine { get; }

        private Window Window
        {
            get
            {
                if (_window != null) return _window;

                _window = CreateUI();
                // Gives the tool window the Revit main window as owner, so the window stays tied
                // to Revit.
                var helper = new WindowInteropHelper(_window)
                {
                    Owner = RevitMainWindow.WindowHandle
                };
                _window.Loaded += _window_Loaded;
                _window.Closing += _window_Closing;
                return _window;
            }
        }

        private DateTime WindowCreateTime { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Registration lets StartCommand's Raise(GetType()) reach Execute(UIApplication). The
        /// document events re-evaluate CanExecute, which depends on the active document.
        /// </summary>
        protected GalrovioRevitCommand()
        {
            ExternalEventService.Register(this);
            StateMachine = new CommandStateMachine();

            App.DocumentOpened += App_DocumentOpened;
            App.DocumentClosed += App_DocumentClosed;
            UIApp.ApplicationClosing += UIApp_ApplicationClosing;

            CADCommandObserver.Watch(this);
        }

        #endregion

        #region Methods

        public virtual bool CanExecute(object parameter)
        {
            return ActiveUIDocument != null;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        ///     The standardized method called when a Command is invoked.
        /// </summary>
        /// <remarks>
        ///     This method is called when an Command is invoked.
        /// </remarks>
        /// <param name="parameter">
        ///     A plugin-defined value that can be passed to a plugin command during execution of the plugin,
        ///     or NULL if no additional information is to be passed into the plugin.
        /// </param>
        public void Execute(object parameter)
        {
            try
            {
                Run();
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }

        public void Dispose()
        {
            if (_window != null)
            {
                _window.Loaded -= _window_Loaded;
                _window.Closing -= _window_Closing;
            }
        }

        /// <summary>
        /// Returns Succeeded once the window is shown and the event is raised. The drawing step
        /// itself runs later, inside Execute(UIApplication).
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                Run();
                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                Error(ex);
                return Result.Failed;
            }
        }

        /// <summary>
        /// External event callback that runs one step. All transactions from DoJob are grouped, so
        /// a committed step is one undo item.
        /// </summary>
        public void Execute(UIApplication app)
        {
            var startTime = DateTime.Now;
            var status = CommandStatus.Succeeded;
            try
            {
                IsRunning = true;
                // Per-step state must start clean. Reset makes a plain Escape count as termination
                // unless Pause, Restart or Undo set another state first.
                HasErrors.Clear();
                StateMachine.Reset();
                Starting();

                using (var tg = new TransactionGroup(ActiveDocument, "Action"))
                {
                    try
                    {
                        tg.Start();
                        DoJob();

                        // Assimilate merges the step's transactions into one change. A single
                        // recorded failure discards all of them.
                        if (HasErrors.All(hasError => !hasError))
                        {
                            tg.Assimilate();
                        }
                        else
                        {
                            tg.RollBack();
                        }
                    }
                    catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                    {
                        // Rethrown without an explicit rollback. The using block disposes the
                        // unended group, and the outer handler decides what the cancel means.
                        throw;
                    }
                    catch (Exception)
                    {
                        tg.RollBack();
                        throw;
                    }
                    finally
                    {
                        // Only a committed group counts. ExecutionCount gates CanUndo and the undo
                        // path, so it must match the steps actually left in the document.
                        if (tg.HasEnded() && tg.GetStatus() == TransactionStatus.Committed)
                        {
                            ExecutionCount++;
                        }
                    }
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                // The cancel usually comes from StopCommand's Escape. The state machine decides
                // whether the command closes, pauses, restarts or undoes.
                status = OnOperationCancelled();
            }
            catch (Exception ex)
            {
                status = CommandStatus.Failed;
                Error(ex);

                if (!ExceptionHandler.Handle(ex))
                {
                    TaskDialog.Show("Error", ex.ToString());
                }

                // When the handler asks for a restart, the next step is queued. Otherwise the tool
                // window closes.
                if (ExceptionHandler.ShouldRestart(ex))
                {
                    Restarting();
                    StartCommand();
                }
                else
                {
                    CloseWindow();
                }
            }
            finally
            {
                // One record is added per step, whatever the outcome. Null options are stored as
                // an empty string.
                var endTime = DateTime.Now;
                var options = GetCommandOptions();
                CommandExecutionDatas.Add(new CommandExecutionData
                {
                    Options =
                        options == null
                            ? string.Empty
                            : JsonSerializer.GetSerializer(JsonSerializeType.DataContractJsonSerializer)
                                .Serialize(options)
                }
                    .SetStartTime(startTime)
                    .SetEndTime(endTime)
                    .SetStatus(status));

                // Cleared before Finished, so CommandFinished handlers and Restart already see the
                // command as not running.
                IsRunning = false;
                Finished();
            }
        }

        public abstract string GetName();

        protected abstract Window CreateUI();

        protected abstract void DoJob();

        protected abstract object GetCommandOptions();

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <inheritdoc />
        public bool CanUndo()
        {
            return ExecutionCount > 0;
        }

        /// <summary>
        /// 命令结束的时候
        /// </summary>
        public event EventHandler CommandFinished;

        /// <inheritdoc />
        public void Focus()
        {
            RevitMainWindow.Focus();
        }

        /// <inheritdoc />
        public void Pause()
        {
            // The state is set before Escape is sent, so the cancel handler finds IsPausing
            // already true.
            StateMachine.Pause();
            StopCommand();
        }

        /// <inheritdoc />
        public void Restart()
        {
            // While a step runs, Escape cancels it and OnOperationCancelled starts it again, since
            // no flag is set. When idle, the step is queued directly.
            StateMachine.Restart();
            BeforeRestart();
            if (IsRunning)
            {
                StopCommand();
            }
            else
            {
                StartCommand();
            }
        }

        /// <summary>
        /// 选择改变事件
        /// </summary>
        public event EventHandler<int> SelectionChanged;

        /// <inheritdoc />
        public void Terminate()
        {
            // Terminate resets to IsTerminating before Escape, so the cancel closes the window.
            StateMachine.Terminate();
            BeforeCancelled();
            StopCommand();
        }

        /// <inheritdoc />
        public void Undo()
        {
            // The actual undo happens in OnOperationCancelled, and only when at least one step has
            // committed.
            StateMachine.Undo();
            BeforeUndo();
            StopCommand();
        }

        protected virtual void BeforeCancelled()
        {
        }

        protected virtual void BeforeRestart()
        {
        }

        protected virtual void BeforeStarted()
        {
        }

        protected virtual void BeforeUndo()
        {
        }

        /// <summary>
        /// CAD命令执行的完成此方法
        /// </summary>
        protected virtual void Finished()
        {
            CommandFinished?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 获取存储接口
        /// </summary>
        protected IStorage<T> GetOptionsStorage<T>(string path) where T : new()
        {
            return new JsonFileStorage<T>(path);
        }

        /// <summary>
        /// 使用事务处理业务
        /// </summary>
        /// <param name="handler"></param>
        /// <param name="transactionName"></param>
        /// <param name="onFailed"></param>
        protected void HandleJobWithTransaction(Func<bool> handler, string transactionName, Action onFailed = null)
        {
            // A transaction with any failure message is rolled back on its own and also marks the
            // step as failed. onFailed runs before the mark is added.
            var preprocessor = new DelegateFailuresPreprocessor(accessor =>
            {
                var hasError = accessor.GetFailureMessages().Any();
                if (!hasError)
                {
                    HasErrors.Add(false);
                    return FailureProcessingResult.Continue;
                }

                onFailed?.Invoke();
                HasErrors.Add(true);

                return FailureProcessingResult.ProceedWithRollBack;
            });

            // A false result from the transaction helper is recorded as an error.
            HasErrors.Add(
                    !DocumentExtensions.Transaction(ActiveDocument, handler, new TransactionOptions(transactionName, preprocessor)));
        }

        /// <summary>
        /// 使用事务处理业务
        /// </summary>
        /// <param name="handler"></param>
        /// <param name="transactionName"></param>
        /// <param name="onFailed"></param>
        protected void HandleJobWithTransaction(Action handler, string transactionName, Action onFailed = null)
        {
            // No failures preprocessor here, so only the helper's bool result decides success.
            if (!DocumentExtensions.Transaction(ActiveDocument, handler, new TransactionOptions(transactionName, null)))
            {
                onFailed?.Invoke();
                HasErrors.Add(true);
                return;
            }

            HasErrors.Add(false);
        }

        /// <summary>
        /// 选择改变事件响应函数，需要的在获取或设置的地方调用
        /// </summary>
        /// <param name="selectionCount"></param>
        protected void OnSelectionChanged(int selectionCount)
        {
            SelectionChanged?.Invoke(this, selectionCount);
        }

        /// <summary>
        /// CAD命令在重新执行的时候调用
        /// </summary>
        protected virtual void Restarting()
        {
        }

        /// <summary>
        /// 开始执行命令
        /// </summary>
        protected void StartCommand()
        {
            // Work always goes through the external event, never through a direct call. This is
            // why DoJob runs inside Execute(UIApplication).
            ExternalEventService.Raise(GetType());
        }

        /// <summary>
        /// CAD命令开始执行的时候
        /// </summary>
        protected virtual void Starting()
        {
        }

        /// <summary>
        /// 停止正在执行的命令
        /// </summary>
        protected virtual void StopCommand()
        {
            // The simulated Escape cancels the pending pick. It surfaces as
            // OperationCanceledException in Execute(UIApplication).
            RevitMainWindow.PressEsc();
        }

        /// <summary>
        /// Ends a window session by sending one feedback entry for all recorded steps. It then
        /// detaches handlers and clears the records for the next session.
        /// </summary>
        private void _window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                WindowDestroyTime = System.DateTime.Now;
                Feedback();
            }
            catch (Exception ex)
            {
                Error(ex);
            }
            finally
            {
                _window.Loaded -= _window_Loaded;
                _window.Closing -= _window_Closing;
                _window = null;
                CommandExecutionDatas.Clear();
            }
        }

        /// <summary>
        /// Clearing here drops records left from before the window appeared, so a session holds
        /// only its own steps.
        /// </summary>
        private void _window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                WindowCreateTime = System.DateTime.Now;
                CommandExecutionDatas.Clear();
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }

        private void App_DocumentClosed(object sender, Autodesk.Revit.DB.Events.DocumentClosedEventArgs e)
        {
            RaiseCanExecuteChanged();
        }

        private void App_DocumentOpened(object sender, Autodesk.Revit.DB.Events.DocumentOpenedEventArgs e)
        {
            RaiseCanExecuteChanged();
        }

        private void CloseWindow()
        {
            // A hidden window is left alone.
            if (!Window.IsVisible) return;

            Window.Owner = null;
            Window.Close();
            var helper = new WindowInteropHelper(Window)
            {
                Owner = RevitMainWindow.WindowHandle
            };
        }

        /// <summary>
        /// Session span runs from window load to window closing. executedTimes is the number of
        /// step records, including failed and cancelled ones.
        /// </summary>
        private void Feedback()
        {
            try
            {
                var feedbackData = new CadFeedbackData
                {
                    CadName = GetName(),
                    CommandExecutionDatas = CommandExecutionDatas,
                    CommandExecutionTimes = CommandExecutionDatas?.Count ?? 0
                };
                var entity = new FeedbackEntity
                {
                    Type = FeedbackType.CommandEnd,
                    Content = feedbackData.SetStartTime(WindowCreateTime).SetEndTime(WindowDestroyTime)
                };
                ApplicationService.Feedback(entity);
            }
            catch (Exception ex)
            {
                Error($"error on feedback CAD commands. {ex}");
            }
        }

        private void Feedback(DateTime startTime, DateTime endTime, CommandStatus status)
        {
            try
            {
                var data = new FeedbackData
                {
                    Name = GetName(),
                    Options = GetCommandOptions()
                }.SetStartTime(startTime).SetEndTime(endTime).SetStatus(status);

                var entity = new FeedbackEntity
                {
                    Content = data,
                    Type = FeedbackType.CommandEnd
                };

                ApplicationService.Feedback(entity);
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }

        /// <summary>
        /// Terminating is checked first, then pausing. Anything else restarts the step, after first
        /// undoing the last committed step if Undo was requested.
        /// </summary>
        private CommandStatus OnOperationCancelled()
        {
            if (StateMachine.IsTerminating)
            {
                if (Window.IsVisible)
                {
                    Window.Close();
                }
                else
                {
                    // Terminating with the window already hidden calls Terminate again, which
                    // sends another Escape.
                    Terminate();
                }

                return CommandStatus.Cancelled;
            }

            if (StateMachine.IsPausing)
            {
                return CommandStatus.Paused;
            }

            var status = CommandStatus.Restarting;
            if (StateMachine.IsUndoing && ExecutionCount > 0)
            {
                status = CommandStatus.Undoing;
                try
                {
                    App.DocumentChanged += Undo_DocumentChanged;
                    // Undoes exactly one item, matching the single grouped change each committed
                    // step leaves.
                    UIFrameworkServices.QuickAccessToolBarService.performMultipleUndoRedoOperations(true, 1);
                    App.DocumentChanged -= Undo_DocumentChanged;
                }
                catch (Exception ex)
                {
                    Error(ex);
                }
            }

            Restarting();
            StartCommand();
            return status;
        }

        /// <summary>
        /// Middle-clicks the centre of the drawing area. For example, Left 0 and Right 801 give x
        /// 400, because the cast truncates. The window is then placed at the area's top-left
        /// corner.
        /// </summary>
        private void Run()
        {
            var drawingArea = UIApplicationExtensions.DrawingAreaThickness(UIApp);
            MouseApi.Click(MouseButton.Middle,
                (int)((drawingArea.Left + drawingArea.Right) / 2),
                (int)((drawingArea.Top + drawingArea.Bottom) / 2));
            Window.Left = drawingArea.Left;
            Window.Top = drawingArea.Top;

            Window.Show();

            // The window is shown and BeforeStarted runs before the first step is queued.
            BeforeStarted();

            StartCommand();
        }

        private void UIApp_ApplicationClosing(object sender, Autodesk.Revit.UI.Events.ApplicationClosingEventArgs e)
        {
            Window.Close();
        }

        private void Undo_DocumentChanged(object sender, Autodesk.Revit.DB.Events.DocumentChangedEventArgs e)
        {
            // Each document change raised during the undo call lowers the committed-step count by
            // one.
            ExecutionCount--;
        }

        #endregion

        [DataContract]
        private class CommandExecutionData
        {
            [DataMember(Name = "options")]
            public object Options { get; set; }

            [DataMember(Name = "status")]
            public string Status { get; set; }

            /// <summary>
            /// Start and end times are excluded from serialization. Only options and status are
            /// written.
            /// </summary>
            [IgnoreDataMember]
            private string EndTime { get; set; }

            [IgnoreDataMember]
            private string StartTime { get; set; }

            /// <summary>
            /// Local time, 24-hour clock, whole seconds; for example 2:05 pm gives "14:05:00".
            /// </summary>
            private static string Format { get; } = "yyyy-MM-dd HH:mm:ss";

            public CommandExecutionData SetEndTime(DateTime time)
            {
                EndTime = time.ToString(Format);
                return this;
            }

            public CommandExecutionData SetStartTime(DateTime time)
            {
                StartTime = time.ToString(Format);
                return this;
            }

            public CommandExecutionData SetStatus(CommandStatus status)
            {
                Status = status.AsString();
                return this;
            }
        }

        [DataContract]
        private class FeedbackData
        {
            /// <summary>
            /// 命令结束时间
            /// </summary>
            [DataMember(Name = "endTime")]
            public string EndTime { get; set; }

            [DataMember(Name = "cadName")]
            public string Name { get; set; }

            /// <summary>
            /// 命令参数
            /// </summary>
            [DataMember(Name = "options")]
            public object Options { get; set; }

            [DataMember(Name = "startTime")]
            public string StartTime { get; set; }

            [DataMember(Name = "status")]
            public string Status { get; set; }

            private static string Format { get; } = "yyyy-MM-dd HH:mm:ss";

            public FeedbackData SetEndTime(DateTime time)
            {
                EndTime = time.ToString(Format);
                return this;
            }

            public FeedbackData SetStartTime(DateTime time)
            {
                StartTime = time.ToString(Format);
                return this;
            }

            public FeedbackData SetStatus(CommandStatus status)
            {
                Status = status.AsString();
                return this;
            }
        }

        private class CadFeedbackData
        {
            [DataMember(Name = "cadName")]
            public string CadName { get; set; }

            [DataMember(Name = "executedCommands")]
            public List<CommandExecutionData> CommandExecutionDatas { get; set; }

            [DataMember(Name = "executedTimes")]
            public int CommandExecutionTimes { get; set; }

            [DataMember(Name = "endTime")]
            public string EndTime { get; set; }

            [DataMember(Name = "startTime")]
            public string StartTime { get; set; }

            private static string Format { get; } = "yyyy-MM-dd HH:mm:ss";

            public CadFeedbackData SetEndTime(DateTime time)
            {
                EndTime = time.ToString(Format);
                return this;
            }

            public CadFeedbackData SetStartTime(DateTime time)
            {
                StartTime = time.ToString(Format);
                return this;
            }
        }

        /// <summary>
        /// Each transition sets at most one flag. Pause sets IsPausing, Undo sets IsUndoing, Reset
        /// and Terminate set IsTerminating, and Restart sets none. The initial state is
        /// terminating.
        /// </summary>
        private class CommandStateMachine
        {
            public bool IsPausing { get; private set; }

            public bool IsTerminating { get; private set; } = true;

            public bool IsUndoing { get; private set; }

            public void Pause()
            {
                IsPausing = true;
                IsTerminating = false;
                IsUndoing = false;
            }

            public void Reset()
            {
                IsTerminating = true;
                IsPausing = false;
                IsUndoing = false;
            }

            public void Restart()
            {
                IsTerminating = false;
                IsPausing = false;
                IsUndoing = false;
            }

            public void Terminate()
            {
                Reset();
            }

            public void Undo()
            {
                IsUndoing = true;
                IsPausing = false;
                IsTerminating = false;
            }
        }
    }
}
