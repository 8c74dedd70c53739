/*
 * Restricts and commits WPF text box input for numeric fields. ControlInput turns off input method
 * editing, can block the space key, and attaches a PreviewTextInput rule, such as the two integer
 * checks here. Each rule builds the text as it would look after the keystroke and sets Handled to
 * reject it. The UpdateSourceExplicit helpers push a dirty Text binding to its source on demand.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Extensions
{
    /// <summary>
    /// TextBox 的扩展方法类。
    /// </summary>
    internal static class TextBoxExtensions
    {
        /// <summary>
        /// 控制输入内容。
        /// </summary>
        /// <param name="textBox">文本框控件。</param>
        /// <param name="rule">规则。</param>
        /// <param name="allowSpace">允许输入空格。</param>
        public static void ControlInput(this TextBox textBox, TextCompositionEventHandler rule, bool allowSpace = false)
        {
            if (textBox.IsInputMethodEnabled)
                InputMethod.SetIsInputMethodEnabled(textBox, false);
            // Space arrives through PreviewKeyDown rather than PreviewTextInput, so it is blocked
            // by a key handler instead of by the rule.
            if (!allowSpace)
                textBox.PreviewKeyDown += TextBox_PreviewKeyDown;
            // Handlers are added on every call, so calling ControlInput twice on one box attaches
            // the rule twice.
            textBox.PreviewTextInput += rule;
        }

        /// <summary>
        /// 在文本框中输入值时，确保条件为非负整数。
        /// </summary>
        /// <param name="sender">文本框。</param>
        /// <param name="e">事件参数。</param>
        public static void EnsureNonNegativeIntegerInput(object sender, TextCompositionEventArgs e)
        {
            if (!(sender is TextBox textBox))
                return;
            try
            {
                // A selection is replaced by the typed text; otherwise the text is inserted at the
                // caret. For example, "12" with the caret at 1 and "5" typed gives "152".
                var text = textBox.SelectionLength > 0
                    ? textBox.Text.Replace(textBox.SelectedText, e.Text)
                    : textBox.Text.Insert(textBox.SelectionStart, e.Text);
                // Signs and dots are rejected explicitly, on top of the parse check. As a result,
                // "0" and "007" pass, while "-3", "1.5" and values beyond int range are blocked.
                if (text.Any(c => c == '-' || c == '.' || c == '+') || !int.TryParse(text, out _))
                    e.Handled = true;
            }
            catch (Exception)
            {
                // If building the candidate text throws, the keystroke is let through rather than
                // blocked.
                e.Handled = false;
            }
        }

        /// <summary>
        /// 在文本框中输入值时，确保条件为正整数。
        /// </summary>
        /// <param name="sender">文本框。</param>
        /// <param name="e">事件参数。</param>
        public static void EnsurePositiveIntegerInput(object sender, TextCompositionEventArgs e)
        {
            if (!(sender is TextBox textBox))
                return;
            try
            {
                var text = textBox.SelectionLength > 0
                    ? textBox.Text.Replace(textBox.SelectedText, e.Text)
                    : textBox.Text.Insert(textBox.SelectionStart, e.Text);
                // Typing 0 into an empty box gives "0", which is blocked. Typing 0 before an
                // existing 5 gives "05", which parses as 5 and passes.
                if (text.Any(c => c == '-' || c == '.' || c == '+') || !int.TryParse(text, out var value) || value <= 0)
                    e.Handled = true;
            }
            catch (Exception)
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// 校对输入内容。
        /// </summary>
        /// <param name="textBoxes">文本框。</param>
        public static void BatchUpdateSourceExplicit(params TextBox[] textBoxes)
        {
            // Each box is committed in turn, in the order given.
            foreach (var textBox in textBoxes) textBox.UpdateSourceExplicit();
        }

        /// <summary>
        /// 使之文本框触发绑定更新。
        /// </summary>
        /// <param name="textBox">文本框。</param>
        public static void UpdateSourceExplicit(this TextBox textBox)
        {
            var bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);
            // A box without a Text binding yields null and is skipped. An unchanged binding is
            // skipped too, so no source update runs for it.
            if (bindingExpression?.IsDirty == true)
                bindingExpression.UpdateSource();
        }

        /// <summary>
        /// 屏蔽空格输入。
        /// </summary>
        /// <param name="sender">文本框。</param>
        /// <param name="e">按键事件参数。</param>
        private static void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Marking Space as handled stops it before it reaches the box's text.
            if (e.Key == Key.Space)
                e.Handled = true;
        }
    }
}
