/*
 * Attached properties that add behaviour to a WPF TextBox from markup: a prompt painted as the
 * background while the text is blank, a HasText flag, an Enter key that runs a bound command, and
 * an optional clear button. Setting PromptText or IsMonitoring subscribes handlers that recompute
 * HasText and call ShowPromptText, which swaps the Background between a VisualBrush of a Label and
 * Transparent. Setting CommandHandler ties the box's IsEnabled to the command's CanExecute. On
 * Return, the Text binding is pushed before Execute runs with CommandParameter. EnableClearButton
 * changes the visual tree by moving the box into a new Grid next to a Button.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Braletor.Galrovio.Tools.Extensions;
using Braletor.Galrovio.UI.Commands;
using Braletor.Galrovio.UI.Properties;
using Braletor.Galrovio.UI.Services;
using Braletor.Galrovio.UI.Utilities;
using Control = System.Windows.Controls.Control;

namespace Braletor.Galrovio.UI.DependencyProperties
{
    /// <summary>
    /// Everything here is static, so all per-box state lives in the attached values and event
    /// subscriptions of each TextBox.
    /// </summary>
    public class TextBoxProperty
    {
        /// <summary>
        /// HasText is only updated by TextBox_TextChanged, so it stays false until the text changes
        /// after monitoring or a prompt is attached.
        /// </summary>
        public static DependencyProperty HasTextProperty = DependencyProperty.RegisterAttached("HasText", typeof(bool), typeof(TextBoxProperty));

        /// <summary>
        /// The callback runs only when the value actually changes, so setting true twice does not
        /// subscribe twice. PromptText subscribes the same TextChanged handler separately, so with
        /// both set the handler runs twice per edit, and turning monitoring off removes only one of
        /// the two subscriptions.
        /// </summary>
        public static DependencyProperty IsMonitoringProperty =
            DependencyProperty.RegisterAttached("IsMonitoring", typeof(bool), typeof(TextBoxProperty), new PropertyMetadata(false, (o, e) =>
            {
                // On anything other than a TextBox the value is stored and has no effect.
                var textbox = o as TextBox;
                if (textbox == null)
                {
                    return;
                }
                if ((bool)e.NewValue)
                {
                    textbox.TextChanged += TextBox_TextChanged;
                }
                else
                {
                    textbox.TextChanged -= TextBox_TextChanged;
                }
            }));

        /// <summary>
        /// The empty default means no handlers are wired and no prompt is drawn until a non-blank
        /// value is set.
        /// </summary>
        public static DependencyProperty PromptTextProperty =
            DependencyProperty.RegisterAttached("PromptText",
                typeof(string),
                typeof(TextBoxProperty),
                new PropertyMetadata(string.Empty, PromptTextPropertyChanged));

        /// <summary>
        /// This is stored only; none of the handlers in this class read it.
        /// </summary>
        public static DependencyProperty CornerRadiusProperty =
            DependencyProperty.RegisterAttached("CornerRadius",
                typeof(CornerRadius),
                typeof(TextBoxProperty),
                new PropertyMetadata(new CornerRadius(0)));

        /// <summary>
        /// The default brush (RGB 100,100,100) is a single instance held by the metadata and shared
        /// by every box that does not set its own; ShowPromptText uses it as the Label's
        /// Foreground.
        /// </summary>
        public static DependencyProperty PromptTextForegroundProperty =
            DependencyProperty.RegisterAttached("PromptTextForeground",
                typeof(Brush),
                typeof(TextBoxProperty),
                new PropertyMetadata(new SolidColorBrush(Color.FromRgb(100, 100, 100))));

        /// <summary>
        /// Setting a command wires Enter-to-execute and ties IsEnabled to CanExecute.
        /// </summary>
        public static DependencyProperty CommandHandlerProperty =
            DependencyProperty.RegisterAttached("CommandHandler",
                typeof(ICommand),
                typeof(TextBoxProperty),
                new PropertyMetadata(null, CommandHandlerPropertyChanged));

        /// <summary>
        /// There is no change callback; the value is read on demand by the KeyUp and
        /// CanExecuteChanged handlers, so changing it later takes effect at the next use.
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.RegisterAttached("CommandParameter", typeof(object), typeof(TextBoxProperty),
                new PropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// This callback only runs on real value changes, so repeated true does not wrap the box
        /// twice.
        /// </summary>
        public static readonly DependencyProperty EnableClearButtonProperty =
            DependencyProperty.RegisterAttached("EnableClearButton", typeof(bool), typeof(TextBoxProperty),
                new PropertyMetadata(false, (o, e) =>
                {
                    // Every failure inside the callback, including the explicit throw for a
                    // missing Panel, ends in the catch below.
                    try
                    {
                        var textBox = o as TextBox;
                        if (textBox == null)
                        {
                            return;
                        }
                        // Going true, then false, then true again wraps the box a second time: the
                        // Grid left from the first time is itself a Panel, so a new Grid is nested
                        // inside it.
                        if ((bool)e.NewValue)
                        {
                            // The clear button is added by rewrapping the box: it is removed from
                            // its Panel parent and placed in a new Grid with the button, so a
                            // parent that is not a Panel cannot host it.
                            var p = textBox.Parent as Panel;
                            if (p == null)
                            {
                                // This throw is caught below and only written to the console, so a
                                // wrong container leaves the box unchanged without surfacing an
                                // error.
                                throw new ArgumentException("Add a panel container to the textbox");
                            }
                            // The index is read before removal so that the wrapper can take the
                            // box's exact place in the panel's child order.
                            var index = p.Children.IndexOf(textBox);
                            p.Children.Remove(textBox);
                            var grid = new Grid();
                            // The box's Grid row, column, spans and DockPanel dock are copied onto
                            // the wrapper so that it lays out where the box did.
                            Grid.SetRow(grid, Grid.GetRow(textBox));
                            Grid.SetColumn(grid, Grid.GetColumn(textBox));
                            Grid.SetRowSpan(grid, Grid.GetRowSpan(textBox));
                            Grid.SetColumnSpan(grid, Grid.GetColumnSpan(textBox));
                            DockPanel.SetDock(grid, DockPanel.GetDock(textBox));
                            // A Grid with no row or column definitions has one cell, so the box
                            // and the button share it and the right-aligned button sits over the
                            // right edge of the text area.
                            grid.Children.Add(textBox);

                            // CanExecute follows the text; RaiseCanExecuteChanged is called on
                            // each text change so the button's enabled state stays in step.
                            var clearCommand = new DelegateCommand(parameter => { textBox.Text = string.Empty; },
                                parameter => !string.IsNullOrWhiteSpace(textBox.Text));
                            // The Name is what the disable branch matches on to find and remove
                            // this button.
                            var clear = new Button
                            {
                                Name = ClearButtonName,
                                BorderThickness = new Thickness(0),
                                Command = clearCommand,
                                Template = ResourceUtility.GetResourceDictionary(new Uri("/Galrovio.ViewBase;component/Styles/ButtonStyle.xaml", UriKind.Relative))["IconButtonTemplate"] as ControlTemplate,
                                ToolTip = "清除内容",
                                Cursor = Cursors.Hand,
                                HorizontalAlignment = HorizontalAlignment.Right,
                                VerticalAlignment = VerticalAlignment.Center
                            };
                            // The normal and active icons are the same image, so the icon looks
                            // the same in both states.
                            IconService.SetShowIcon(clear, true);
                            IconService.SetIconNormal(clear, Resources.wrong_12_8d8d8d.AsImageSource(96, 96));
                            IconService.SetIconActive(clear, Resources.wrong_12_8d8d8d.AsImageSource(96, 96));
                            IconService.SetIconWidth(clear, 12);
                            IconService.SetIconHeight(clear, 12);

                            // Added after the box, so it is drawn on top of it.
                            grid.Children.Add(clear);
                            // The new Grid is inserted at the box's old index in the panel's children.
                            p.Children.Insert(index, grid);
                            // Visibility is set only here, so the button keeps its default Visible
                            // state until the first text change; the command's CanExecute still
                            // disables it while the text is blank.
                            textBox.TextChanged += (t, a) =>
                            {
                                clearCommand.RaiseCanExecuteChanged();
                                clear.Visibility = string.IsNullOrWhiteSpace(textBox.Text)
                                    ? Visibility.Collapsed
                                    : Visibility.Visible;
                            };
                        }
                        else
                        {
                            // Any Grid parent is searched, and only a Control named
                            // ClearButtonName is removed.
                            var grid = textBox.Parent as Grid;
                            // Disabling looks for the button by ClearButtonName in the wrapping
                            // Grid; the Grid itself and the text-change handler are left in place.
                            var control = grid?.Children.OfType<Control>()
                                .FirstOrDefault(
                                    c => c.Name == ClearButtonName);
                            // No Grid parent or no matching button means there is nothing to
                            // remove.
                            if (control == null)
                            {
                                return;
                            }
                            grid.Children.Remove(control);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors are only written to the console; the box is left as it was when
                        // the throw happened.
                        Console.WriteLine(ex);
                    }
                }));

        /// <summary>
        /// Shared by the enable and disable branches so that both name the same button.
        /// </summary>
        private static string ClearButtonName { get; } = "ClearButton";

        /// <summary>
        /// HasText was registered without metadata, so this returns false for a box on which it was
        /// never set.
        /// </summary>
        public static bool GetHasText(DependencyObject obj)
        {
            return (bool)obj.GetValue(HasTextProperty);
        }

        public static void SetHasText(DependencyObject obj, bool value)
        {
            obj.SetValue(HasTextProperty, value);
        }

        /// <summary>
        /// Returns null when no command has been attached.
        /// </summary>
        public static ICommand GetCommandHandler(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(CommandHandlerProperty);
        }

        public static void SetCommandHandler(DependencyObject obj, ICommand command)
        {
            obj.SetValue(CommandHandlerProperty, command);
        }

        public static object GetCommandParameter(DependencyObject obj)
        {
            return obj.GetValue(CommandParameterProperty);
        }

        public static void SetCommandParameter(DependencyObject obj, object parameter)
        {
            obj.SetValue(CommandParameterProperty, parameter);
        }

        public static bool GetIsMonitoring(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMonitoringProperty);
        }

        public static void SetIsMonitoring(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMonitoringProperty, value);
        }

        public static string GetPromptText(DependencyObject obj)
        {
            // The stored value may be null if the prompt was set to null.
            return (string)obj.GetValue(PromptTextProperty);
        }

        public static void SetPromptText(DependencyObject obj, string value)
        {
            obj.SetValue(PromptTextProperty, value);
        }

        /// <summary>
        /// The default is a radius of 0 on all four corners.
        /// </summary>
        public static CornerRadius GetCornerRadius(DependencyObject obj)
        {
            return ((CornerRadius)obj.GetValue(CornerRadiusProperty));
        }

        public static void SetCornerRadius(DependencyObject obj, CornerRadius radius)
        {
            obj.SetValue(CornerRadiusProperty, radius);
        }

        public static Brush GetPromptTextForeground(DependencyObject obj)
        {
            return ((Brush)obj.GetValue(PromptTextForegroundProperty));
        }

        public static void SetPromptTextForeground(DependencyObject obj, Brush foreground)
        {
            obj.SetValue(PromptTextForegroundProperty, foreground);
        }

        public static bool GetEnableClearButton(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableClearButtonProperty);
        }

        public static void SetEnableClearButton(DependencyObject obj, bool parameter)
        {
            obj.SetValue(EnableClearButtonProperty, parameter);
        }

        /// <summary>
        /// IsEnabled is not set when the command is attached; it first follows CanExecute when the
        /// command raises CanExecuteChanged.
        /// </summary>
        public static void CommandHandlerPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }
            // A null new command only removes the KeyUp subscription. Each change adds another
            // CanExecuteChanged handler.
            var command = (ICommand)e.NewValue;
            // Removing before adding keeps a single KeyUp subscription however often the command
            // changes; removing a handler that was never added does nothing.
            textBox.KeyUp -= TextBox_KeyUp;
            if (command == null)
            {
                return;
            }
            // The parameter is read again on each CanExecuteChanged, so a CommandParameter set
            // later is used for CanExecute.
            command.CanExecuteChanged += (o, args) => { textBox.IsEnabled = command.CanExecute(GetCommandParameter(textBox)); };
            textBox.KeyUp += TextBox_KeyUp;
        }

        /// <summary>
        /// Handlers are added on every change to a non-blank value and never removed. A blank or
        /// null value leaves the current background in place until the next focus or text change
        /// repaints it.
        /// </summary>
        public static void PromptTextPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(e.NewValue?.ToString()))
            {
                var textBox = sender as TextBox;
                if (textBox == null)
                {
                    return;
                }
                // This is the same handler IsMonitoring uses, so a prompt alone is enough to keep
                // HasText up to date.
                textBox.TextChanged += TextBox_TextChanged;
                textBox.GotFocus += TextBox_FocusChanged;
                textBox.LostFocus += TextBox_FocusChanged;
                // 因为样式有删除Textbox再重建，使用Loaded的时候，程序还不存在，会导致空指针。故只在文本框已经初始化完成的情况下直接使用，否则用事件处理。
                if (textBox.IsLoaded)
                {
                    ShowPromptText(textBox);
                }
                else
                {
                    // Loaded can be raised again when the box re-enters a tree, and each time it
                    // repaints the prompt.
                    textBox.Loaded += (t, a) => ShowPromptText(textBox);
                }
            }
        }

        /// <summary>
        /// The prompt is read from the attached value on each call. Example: Text "" with prompt
        /// "Search" draws the label; Text "a" or a blank prompt sets Transparent. The label takes
        /// the box's ActualWidth and its Height property, not ActualHeight.
        /// </summary>
        private static void ShowPromptText(TextBox textBox)
        {
            if (string.IsNullOrWhiteSpace(textBox.Text) &&
                !string.IsNullOrWhiteSpace(GetPromptText(textBox)))
            {
                textBox.Background = new VisualBrush(new Label
                {
                    Content = GetPromptText(textBox),
                    FontSize = textBox.FontSize,
                    FontFamily = textBox.FontFamily,
                    FontStyle = textBox.FontStyle,
                    FontWeight = textBox.FontWeight,
                    FontStretch = textBox.FontStretch,
                    Foreground = GetPromptTextForeground(textBox),
                    VerticalAlignment = VerticalAlignment.Center,
                    VerticalContentAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Width = textBox.ActualWidth,
                    Height = textBox.Height,
                    Background = Brushes.Transparent
                })
                {
                    Stretch = Stretch.None,
                    AlignmentX = AlignmentX.Left,
                    AlignmentY = AlignmentY.Center,
                };
            }
            else
            {
                // This replaces any Background from a style or markup for as long as the prompt
                // logic runs.
                textBox.Background = Brushes.Transparent;
            }
        }

        /// <summary>
        /// Focus only repaints, so the prompt stays visible while the box is focused and still
        /// empty.
        /// </summary>
        private static void TextBox_FocusChanged(object sender, EventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }
            ShowPromptText(textBox);
        }

        private static void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }
            // Key.Return and Key.Enter are the same enum value, so either name matches the Enter
            // key.
            if (e.Key == Key.Return)
            {
                // Pushes the text to its source first so the command sees the value just typed,
                // even when the binding updates on LostFocus.
                textBox.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();

                // Respects the CanExecute gate applied through IsEnabled.
                if (textBox.IsEnabled)
                {
                    // The command is read again on each key press, so it is always the one
                    // currently attached.
                    var command = GetCommandHandler(textBox);
                    object parameter = GetCommandParameter(textBox);
                    command.Execute(parameter);
                }
            }
        }

        /// <summary>
        /// Runs for both IsMonitoring and PromptText subscriptions; whitespace-only text counts as
        /// no text.
        /// </summary>
        private static void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = sender as TextBox;
            var value = !string.IsNullOrWhiteSpace(textBox?.Text);
            // Writes only when the value changes, avoiding redundant change notifications on every
            // keystroke.
            if (value != GetHasText(textBox))
            {
                SetHasText(textBox, value);
            }

            ShowPromptText(textBox);
        }
    }
}
