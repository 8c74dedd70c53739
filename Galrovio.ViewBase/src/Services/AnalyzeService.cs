/*
 * Collects UI interactions through attached properties and forwards them as EventEntity records to
 * an IViewBaseAnalyzeService. Setting ListenTo on a UIElement subscribes preview mouse or key
 * handlers according to the flags. When one of those handlers fires and passes its filter, Send
 * works out three things. The event name comes from walking up the parent chain until an element
 * has a non-blank Event. The path is the element's own Path, or else the Text values of the
 * element and its ancestors joined together. The receiving service is the element's
 * ServiceContract, or else the one from the container. Any exception in Send is logged and not
 * rethrown. All state lives in attached property values on the elements, so the class keeps no
 * instance state.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Braletor.Galrovio.Tools.Logger;
using Braletor.Galrovio.Tools.Logger.Interfaces;
using Braletor.Galrovio.UI.Entities;
using Braletor.Galrovio.UI.Extensions;
using Braletor.Galrovio.UI.Interfaces;
using Braletor.Galrovio.Tools.IoC;

namespace Braletor.Galrovio.UI.Services
{
    /// <summary>
    /// 采集UI操作事件，发送至后台组件
    /// </summary>
    public class AnalyzeService
    {
        /// <summary>
        /// 获取UI默认Path
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private static string GetDefaultPath(DependencyObject element)
        {
            // The element's own Text goes in first, and ancestors are then inserted at the front,
            // so the final order runs from the outermost ancestor down to the element.
            var self = GetText(element);
            var strList = new List<string>();
            if (!string.IsNullOrWhiteSpace(self))
                strList.Add(self);

            var parent = element;
            // Climbs with FindParentObject until it returns null. Ancestors without a non-blank
            // Text are skipped, so they leave no empty segments.
            while ((parent = parent.FindParentObject()) != null)
            {
                var text = GetText(parent);
                if (!string.IsNullOrWhiteSpace(text))
                    strList.Insert(0, text);
            }
            // Example: a window with Text "Main", a panel with no Text and a button with Text
            // "Save" give "Main_Save". If no element in the chain has Text, the result is an empty
            // string.
            return string.Join("_", strList);
        }

        /// <summary>
        /// 关注的事件名称
        /// </summary>
        public static readonly DependencyProperty EventProperty =
            DependencyProperty.RegisterAttached("Event", typeof(string), typeof(AnalyzeService),
                new PropertyMetadata(null));

        /// <summary>
        /// 获取Event
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string GetEvent(DependencyObject obj)
        {
            return (string)obj.GetValue(EventProperty);
        }

        /// <summary>
        /// 获取Event,继承父控件
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private static string PrivateGetEvent(DependencyObject obj)
        {
            // The nearest non-blank Event wins, so a container can set Event once for all its
            // descendants and a child can override it. The result is an empty string when nothing
            // in the chain sets one.
            var o = obj;
            while (o != null)
            {
                var p = GetEvent(o);
                if (!string.IsNullOrWhiteSpace(p))
                    return p;
                o = o.FindParentObject();
            }
            return string.Empty;
        }

        /// <summary>
        /// 设置Event
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetEvent(DependencyObject obj, string value)
        {
            obj.SetValue(EventProperty, value);
        }

        /// <summary>
        /// 监听类型
        /// </summary>
        public static readonly DependencyProperty ListenToProperty =
            DependencyProperty.RegisterAttached("ListenTo", typeof(UIEventType), typeof(AnalyzeService),
            new PropertyMetadata(UIEventType.Unset, (o, e) =>
             {
                 // Only UIElement owners get handlers, so setting ListenTo on any other
                 // DependencyObject has no effect.
                 if (!(o is UIElement element))
                     return;
                 var value = (UIEventType)e.NewValue;
                 // Each flag present in the new value adds its own subscription, so a combined
                 // value subscribes to several events. Left and right button presses share the
                 // same mouse handler.
                 if (value.HasFlag(UIEventType.MouseLeftButtonClick))
                     element.PreviewMouseLeftButtonDown += Element_PreviewMouseDown;

                 if (value.HasFlag(UIEventType.MouseRightButtonClick))
                     element.PreviewMouseRightButtonDown += Element_PreviewMouseDown;

                 // Click hooks the general PreviewMouseDown, which fires for any mouse button.
                 if (value.HasFlag(UIEventType.Click))
                     element.PreviewMouseDown += Element_PreviewMouseDown;

                 // The key handler filters for Enter itself, so other keys go through without
                 // being recorded.
                 if (value.HasFlag(UIEventType.EnterKey))
                     element.PreviewKeyDown += Element_PreviewKeyDown;

                 // When the Unset flag is present, all four handlers are detached. Removing a
                 // handler that was never added is a no-op for WPF events.
                 if (value.HasFlag(UIEventType.Unset))
                 {
                     element.PreviewMouseLeftButtonDown -= Element_PreviewMouseDown;
                     element.PreviewMouseRightButtonDown -= Element_PreviewMouseDown;
                     element.PreviewMouseDown -= Element_PreviewMouseDown;
                     element.PreviewKeyDown -= Element_PreviewKeyDown;
                 }
             }));

        /// <summary>
        /// 获取监听类型
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static UIEventType GetListenTo(DependencyObject obj)
        {
            return (UIEventType)obj.GetValue(ListenToProperty);
        }

        /// <summary>
        /// 设置监听类型
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetListenTo(DependencyObject obj, UIEventType value)
        {
            obj.SetValue(ListenToProperty, value);
        }

        /// <summary>
        /// 事件来源Path
        /// </summary>
        public static readonly DependencyProperty PathProperty =
            DependencyProperty.RegisterAttached("Path", typeof(string), typeof(AnalyzeService),
                new PropertyMetadata(null));

        /// <summary>
        /// 获取Path
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string GetPath(DependencyObject obj)
        {
            return (string)obj.GetValue(PathProperty);
        }

        /// <summary>
        /// 获取Path,未设置时使用默认Path
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private static string PrivateGetPath(DependencyObject obj)
        {
            // An explicitly set non-blank Path takes priority over the one built from Text values.
            var path = GetPath(obj);

            if (!string.IsNullOrWhiteSpace(path))
                return path;

            return GetDefaultPath(obj);
        }

        /// <summary>
        /// 设置Path
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetPath(DependencyObject obj, string value)
        {
            obj.SetValue(PathProperty, value);
        }

        private static void Send(DependencyObject obj)
        {
            // The logger is looked up again on every send.
            ILog _log = LogManager.Manager.GetLogger(typeof(AnalyzeService));

            try
            {
                // Event, path and service are resolved at the moment of input, so attached values
                // changed after ListenTo was set are still picked up.
                var eventName = PrivateGetEvent(obj);
                var path = PrivateGetPath(obj);

                var contract = PrivateGetServiceContract(obj);
                // With no service found, the event is dropped without error.
                contract?.SendUIEvent(new EventEntity {Event = eventName, Path = path});
            }
            catch (System.Exception e)
            {
                // Catching here keeps a failure in resolving or sending from propagating into
                // WPF's input routing.
                _log?.Error(e.ToString());
            }
        }

        /// <summary>
        /// 接收UI事件的服务
        /// </summary>
        public static readonly DependencyProperty ServiceContractProperty =
            DependencyProperty.RegisterAttached("ServiceContract", typeof(IViewBaseAnalyzeService), typeof(AnalyzeService),
                new PropertyMetadata(null));

        /// <summary>
        /// 获取接收UI事件的服务
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static IViewBaseAnalyzeService GetServiceContract(DependencyObject obj)
        {
            return (IViewBaseAnalyzeService) obj.GetValue(ServiceContractProperty);
        }

        /// <summary>
        /// 获取接收UI事件的服务,未设置时从容器中获取
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private static IViewBaseAnalyzeService PrivateGetServiceContract(DependencyObject obj)
        {
            // Only this element's own ServiceContract is checked, not its ancestors', unlike
            // Event. Without one, the container is queried on every send.
            return GetServiceContract(obj) ?? GetDefaultContract();
        }

        /// <summary>
        /// 设置接收UI事件的服务
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetServiceContract(DependencyObject obj, IViewBaseAnalyzeService value)
        {
            obj.SetValue(ServiceContractProperty, value);
        }

        /// <summary>
        /// 显示文字
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.RegisterAttached("Text", typeof(string), typeof(AnalyzeService),
                new PropertyMetadata(null));

        /// <summary>
        /// 获取Text
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string GetText(DependencyObject obj)
        {
            // Text is read only as a path segment, on the element and each ancestor.
            return (string)obj.GetValue(TextProperty);
        }

        /// <summary>
        /// 设置Text
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetText(DependencyObject obj, string value)
        {
            obj.SetValue(TextProperty, value);
        }

        /// <summary>
        /// 监听UI元素向上传递的按键事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void Element_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter is reported. The event is not marked handled, so the key keeps routing
            // normally.
            if (e.Key != Key.Enter)
                return;
            if (!(sender is DependencyObject dObj)) return;

            Send(dObj);
        }

        /// <summary>
        /// 监听UI元素向上传递的鼠标事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void Element_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // FrameworkElement is required because the bounds check needs ActualWidth and
            // ActualHeight.
            if (!(sender is FrameworkElement element))
                return;
            var it = element as IInputElement;
            // The position is relative to the sender, so (0,0) is its top-left corner.
            var p = e.GetPosition(it);

            // Presses outside the element's own rectangle are ignored, while points exactly on an
            // edge count as inside. Example: a 100 by 40 element ignores a press at (120, 10) and
            // reports one at (50, 20).
            if (p.X < 0 || p.X > element.ActualWidth || p.Y < 0 || p.Y > element.ActualHeight)
                return;
            Send(element);
        }

        /// <summary>
        /// 从容器中获取
        /// </summary>
        /// <returns></returns>
        private static IViewBaseAnalyzeService GetDefaultContract()
        {
            // Resolved on each call with no caching here.
            return SimpleContainer.Container.GetService<IViewBaseAnalyzeService>();
        }
    }
}
