/*
 * Tracks whether a TextBlock's text is cut off by its TextTrimming setting and exposes the result
 * as the read-only attached property IsTextTrimmed. Turning MonitorTextTrimming on hooks
 * SizeChanged. Each width change leads to TriggerTextRecalculation, or the Loaded event does if
 * the block is not yet loaded. That method measures the full text in the block's font and compares
 * it with the block's actual width. AutomaticToolTipEnabled is a separate inherited flag with
 * null-checked accessors and no behavior in this class.
 */
namespace Braletor.Galrovio.UI.Services
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// 文字功能附着行为
    /// </summary>
    public static class TextBlockService
    {
        /// <summary>
        /// The property inherits, so a value set on a container applies to every descendant that
        /// does not set its own; the default is true.
        /// </summary>
        public static readonly DependencyProperty AutomaticToolTipEnabledProperty =
            DependencyProperty.RegisterAttached("AutomaticToolTipEnabled", typeof(bool), typeof(TextBlockService), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// 标识 IsTextTrimmedKey 依赖属性。
        /// </summary>
        private static readonly DependencyPropertyKey IsTextTrimmedKey =
            DependencyProperty.RegisterAttachedReadOnly("IsTextTrimmed", typeof(bool), typeof(TextBlockService), new PropertyMetadata(false));

        /// <summary>
        /// 标识 IsTextTrimmed 依赖属性；该依赖属性指示文本是否已被截断。
        /// </summary>
        public static readonly DependencyProperty IsTextTrimmedProperty = IsTextTrimmedKey.DependencyProperty;

        /// <summary>
        /// 标识 MonitorTextTrimming 依赖属性；该依赖属性指示是否监视目标 <see cref="TextBlock"/> 的 IsTextTrimmed 属性的变化。
        /// </summary>
        public static readonly DependencyProperty MonitorTextTrimmingProperty =
            DependencyProperty.RegisterAttached("MonitorTextTrimming", typeof(bool), typeof(TextBlockService), new PropertyMetadata(false, (o, e) =>
            {
                // Turning monitoring on does not measure right away; IsTextTrimmed first updates
                // on the next width change. Removing before adding keeps a single SizeChanged
                // subscription per TextBlock.
                if (o is TextBlock && (bool)e.NewValue)
                {
                    var textBlock = o as TextBlock;
                    textBlock.SizeChanged -= OnTextBlockSizeChanged;
                    textBlock.SizeChanged += OnTextBlockSizeChanged;
                }
                else if (o is TextBlock)
                {
                    (o as TextBlock).SizeChanged -= OnTextBlockSizeChanged;
                }

                return;
            }));

        [AttachedPropertyBrowsableForType(typeof(DependencyObject))]
        public static bool GetAutomaticToolTipEnabled(DependencyObject element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (bool)element.GetValue(AutomaticToolTipEnabledProperty);
        }

        public static void SetAutomaticToolTipEnabled(DependencyObject element, bool value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(AutomaticToolTipEnabledProperty, value);
        }

        /// <summary>
        /// 取得目标 <see cref="TextBlock"/> 的 MonitorTextTrimming 属性值。
        /// </summary>
        /// <param name="obj">要取得 MonitorTextTrimming 属性的目标 <see cref="DependencyObject"/>。</param>
        [AttachedPropertyBrowsableForType(typeof(TextBlock))]
        public static bool GetMonitorTextTrimming(DependencyObject obj)
        {
            return (bool)obj.GetValue(MonitorTextTrimmingProperty);
        }

        /// <summary>
        /// 设置目标 <see cref="TextBlock"/> 的 MonitorTextTrimming 属性值。
        /// </summary>
        /// <param name="obj">要修改 MonitorTextTrimming 属性的目标 <see cref="DependencyObject"/>。</param>
        /// <param name="value">要设置为的新属性值。</param>
        public static void SetMonitorTextTrimming(DependencyObject obj, bool value)
        {
            obj.SetValue(MonitorTextTrimmingProperty, value);
        }

        /// <summary>
        /// 取得目标 <see cref="TextBlock"/> 的 IsTextTrimmed 属性值。
        /// </summary>
        /// <param name="target">要取得 IsTextTrimmed 属性的目标 <see cref="TextBlock"/>。</param>
        [AttachedPropertyBrowsableForType(typeof(TextBlock))]
        public static bool GetIsTextTrimmed(TextBlock target)
        {
            return (bool)target.GetValue(IsTextTrimmedProperty);
        }

        /// <summary>
        /// 计算文本是否被截断。
        /// </summary>
        private static bool CalculateIsTextTrimmed(TextBlock textBlock)
        {
            // Builds formatted text from the block's whole Text with the same font family, style,
            // weight, stretch and size, so its Width is the untrimmed single-line length.
            var typeface = new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch);
            var formattedText = new FormattedText(textBlock.Text, CultureInfo.CurrentCulture, textBlock.FlowDirection, typeface, textBlock.FontSize, textBlock.Foreground);
            // Differences of 0.01 or less are ignored. For example, text measuring 120.5 in a
            // block 100 wide gives 20.5 and counts as trimmed, while 100.005 against 100 gives
            // 0.005 and does not.
            return formattedText.Width - textBlock.ActualWidth > 0.01;
        }

        /// <summary>
        /// 响应 SizeChanged 事件而触发文本是否截断的重新计算。
        /// </summary>
        private static void OnTextBlockSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only width changes trigger a check; height-only changes are ignored.
            if (e.WidthChanged)
            {
                var textBlock = sender as TextBlock;
                if (textBlock != null)
                {
                    if (textBlock.IsLoaded)
                    {
                        TriggerTextRecalculation(textBlock);
                    }
                    else
                    {
                        // For a block that is not yet loaded, the check is deferred until it
                        // raises Loaded.
                        textBlock.Loaded += TextBlock_Loaded;
                    }
                }
            }
        }

        /// <summary>
        /// 响应 Loaded 事件而触发文本是否截断的重新计算。
        /// </summary>
        private static void TextBlock_Loaded(object sender, RoutedEventArgs e)
        {
            var textBlock = sender as TextBlock;
            if (textBlock != null)
            {
                // Unsubscribes first, so each Loaded subscription produces one deferred check.
                textBlock.Loaded -= TextBlock_Loaded;
                TriggerTextRecalculation(textBlock);
            }
        }

        /// <summary>
        /// 重新计算文本是否被截断。
        /// </summary>
        private static void TriggerTextRecalculation(TextBlock textBlock)
        {
            // Any exception during measurement or writing is swallowed, which leaves IsTextTrimmed
            // at its previous value.
            try
            {
                // Without trimming, the text is never reported as trimmed, whatever its length,
                // and no measurement is done.
                if (textBlock.TextTrimming == TextTrimming.None)
                {
                    textBlock.SetValue(IsTextTrimmedKey, false);
                }
                else
                {
                    // Measures on the block's own thread. It calls directly when CheckAccess
                    // passes, and otherwise goes through a synchronous Dispatcher.Invoke; a null
                    // Dispatcher yields false.
                    bool isTrimmed = textBlock.CheckAccess() ? CalculateIsTextTrimmed(textBlock) : (textBlock.Dispatcher?.Invoke(() => CalculateIsTextTrimmed(textBlock))) ?? false;
                    if (GetIsTextTrimmed(textBlock) != isTrimmed)
                    {
                        textBlock.SetValue(IsTextTrimmedKey, isTrimmed);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
