/*
 * Lets an element accept drag-and-drop by attaching an ICommand through DropCommand. Assigning a
 * command wires the element's DragOver and Drop handlers. During a drag, DragOver builds a
 * DropCommandParameter from the element and the data stored under the "DraggingContents" format,
 * asks the command's CanExecute, and sets a Copy or None effect from the answer. On Drop the same
 * check guards Execute. The command alone decides which data each target accepts.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Braletor.Galrovio.UI.Services
{
    /// <summary>
    /// 拖放服务
    /// </summary>
    public class DropService
    {
        /// <summary>
        /// 指示绑定命令是否可执行
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="droppingData"></param>
        /// <returns></returns>
        public static bool CanDropOn(DependencyObject obj, object droppingData)
        {
            // Targets that are not FrameworkElements, or that have no command, report false, so
            // the drop is refused.
            if (obj is FrameworkElement element)
            {
                var cmd = GetDropCommand(element);
                if (cmd != null)
                {
                    // The parameter pairs the target element with the dragged data, so one shared
                    // command can decide per target.
                    var parameter = new DropCommandParameter(element, droppingData);
                    return cmd.CanExecute(parameter);
                }
            }
            return false;
        }

        /// <summary>
        /// 放下时执行的命令
        /// </summary>
        public static readonly DependencyProperty DropCommandProperty =
            DependencyProperty.RegisterAttached("DropCommand", typeof(ICommand), typeof(DropService),
                new PropertyMetadata(null, (o, e) =>
                {
                    // Only FrameworkElement owners get drag handlers attached or removed.
                    if (o is FrameworkElement element)
                    {
                        // Replacing one command with another detaches the earlier event handlers
                        // before attaching new ones, so the element holds each handler once.
                        if (e.NewValue != null)
                        {
                            if (e.OldValue != null)
                                ((ICommand)e.OldValue).CanExecuteChanged -= Command_CanExecuteChanged;
                            ((ICommand)e.NewValue).CanExecuteChanged += Command_CanExecuteChanged;
                            element.DragOver -= Element_DragOver;
                            element.DragOver += Element_DragOver;
                            element.Drop -= Element_Drop;
                            element.Drop += Element_Drop;
                        }
                        else
                        {
                            ((ICommand)e.OldValue).CanExecuteChanged -= Command_CanExecuteChanged;
                            // Clearing the command detaches both drag handlers, so the element
                            // stops reacting to drags.
                            element.DragOver -= Element_DragOver;
                            element.Drop -= Element_Drop;
                        }
                    }
                }));

        /// <summary>
        /// 拖放数据
        /// </summary>
        public static readonly DependencyProperty DroppingDataProperty =
            DependencyProperty.RegisterAttached("DroppingData", typeof(object), typeof(DropService),
                new PropertyMetadata(null, (o, e) =>
                {
                }));

        /// <summary>
        /// 获取绑定的命令
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static ICommand GetDropCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(DropCommandProperty);
        }

        /// <summary>
        /// 绑定命令
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="command"></param>
        public static void SetDropCommand(DependencyObject obj, ICommand command)
        {
            obj.SetValue(DropCommandProperty, command);
        }

        /// <summary>
        /// 获取DroppingData
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static object GetDroppingData(DependencyObject obj)
        {
            return obj.GetValue(DroppingDataProperty);
        }

        /// <summary>
        /// 设置DroppingData
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="items"></param>
        public static void SetDroppingData(DependencyObject obj, object items)
        {
            obj.SetValue(DroppingDataProperty, items);
        }

        /// <summary>
        /// 绑定控件的命令的CanExecute改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void Command_CanExecuteChanged(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// 拖动操作是否可执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void Element_DragOver(object sender, DragEventArgs e)
        {
            if (sender is FrameworkElement element)
            {
                // The dragged data must be stored under the "DraggingContents" format and is cast
                // to List<object>. Copy tells the drag source the drop is accepted; None shows the
                // refused cursor.
                e.Effects = CanDropOn(element, (List<object>)e.Data.GetData("DraggingContents")) ?
                DragDropEffects.Copy : DragDropEffects.None;
            }
        }

        /// <summary>
        /// 放下时执行命令
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void Element_Drop(object sender, DragEventArgs e)
        {
            if (sender is FrameworkElement element)
            {
                var cmd = GetDropCommand(element);
                // Drop reads the same format without a cast. CanExecute is checked again right
                // before Execute, so the command runs only if it still accepts the parameter at
                // drop time.
                var dragData = e.Data.GetData("DraggingContents");
                var parameter = new DropCommandParameter(element, dragData);
                if (cmd.CanExecute(parameter))
                    cmd.Execute(parameter);
            }
        }
    }

    /// <summary>
    /// 拖放命令参数
    /// </summary>
    public class DropCommandParameter
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="element"></param>
        /// <param name="items"></param>
        public DropCommandParameter(FrameworkElement element, object items)
        {
            // Both values are stored as given; Data may be null if the drag carried nothing under
            // the expected format.
            Element = element;
            Data = items;
        }

        /// <summary>
        /// 拖放数据
        /// </summary>
        public object Data { get; }

        /// <summary>
        /// 接收拖放的元素
        /// </summary>
        public FrameworkElement Element { get; }
    }
}
