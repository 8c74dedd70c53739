/*
 * A TextBox that keeps a search command, a clear command, their parameters and a prompt string as
 * dependency properties. Its one behavior is InternalClearCommand, a lazily created command that
 * empties Text and then runs either OnClearCommand with OnClearCommandParameter or, when that is
 * null, Command with CommandParameter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Braletor.Galrovio.UI.Commands;

namespace Braletor.Galrovio.UI.Controls
{
    public partial class SearchTextBox : TextBox
    {
        public SearchTextBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered without metadata, so Command defaults to null; the clear action checks for
        /// null and then does nothing beyond emptying Text.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(SearchTextBox));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// Defaults to null, so Command receives null when the text is cleared unless a parameter
        /// has been set.
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty =
           DependencyProperty.Register("CommandParameter", typeof(object), typeof(SearchTextBox), new PropertyMetadata(null));

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        /// <summary>
        /// The lambda reads the dependency properties each time it runs, not when the command is
        /// built, so values set after the first access still apply.
        /// </summary>
        public ICommand InternalClearCommand
        {
            get
            {
                // Created once and cached, so bindings always see the same command instance.
                return _internalClearCommand ??
                       (_internalClearCommand =
                           new DelegateCommand(parameter =>
                                               {
                                                   // Text is cleared before either command runs, so a
                                                   // handler reading Text sees an empty string.
                                                   Text = string.Empty;
                                                   // OnClearCommand, when set, runs in place of Command
                                                   // and gets OnClearCommandParameter. Otherwise
                                                   // Command runs with CommandParameter.
                                                   if (OnClearCommand != null)
                                                   {
                                                       OnClearCommand?.Execute(OnClearCommandParameter);
                                                       return;
                                                   }
                                                   // With both commands null, clearing only empties
                                                   // Text.
                                                   Command?.Execute(CommandParameter);

                                               }));
            }
        }

        /// <summary>
        /// Checked when the clear action runs, so setting it after InternalClearCommand already
        /// exists still routes the clear to this command.
        /// </summary>
        public static readonly DependencyProperty OnClearCommandProperty =
           DependencyProperty.Register("OnClearCommand", typeof(ICommand), typeof(SearchTextBox), new PropertyMetadata(null));

        public ICommand OnClearCommand
        {
            get { return (ICommand)GetValue(OnClearCommandProperty); }
            set { SetValue(OnClearCommandProperty, value); }
        }


        public static readonly DependencyProperty OnClearCommandParameterProperty =
            DependencyProperty.Register("OnClearCommandParameter", typeof(object), typeof(SearchTextBox), new PropertyMetadata(null));

        public object OnClearCommandParameter
        {
            get { return GetValue(OnClearCommandParameterProperty); }
            set { SetValue(OnClearCommandParameterProperty, value); }
        }

        /// <summary>
        /// Registered without metadata, so PromptText is null until a value is set.
        /// </summary>
        public static readonly DependencyProperty PromptTextProperty =
           DependencyProperty.Register("PromptText", typeof(string), typeof(SearchTextBox));

        public string PromptText
        {
            get { return (string)GetValue(PromptTextProperty); }
            set { SetValue(PromptTextProperty, value); }
        }

        /// <summary>
        /// Backing field that the InternalClearCommand getter fills on first read.
        /// </summary>
        private ICommand _internalClearCommand;
    }
}
