/*
 * Code-behind for a WPF window that edits pipe slope options: a uniform slope box and a grid of
 * diameter/slope pairs, backed by a view model built from the given config. Each keystroke in a
 * grid cell is checked so the resulting text still parses as a number, with diameters above zero
 * and slopes zero or more. The whole cell value is checked again when its box loses focus, when
 * the mouse leaves it, or when Return is pressed. Diameter edits that fail to parse or equal zero
 * are cancelled; accepted diameter edits are committed and the grid is re-sorted by Diameter.
 * Pending text in the uniform slope box is pushed to its binding whenever the mouse is pressed
 * inside the window or leaves it.
 */
namespace Braletor.Galrovio.Revit.Plugin.Commands.Views
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using Braletor.Galrovio.Revit.Extensions;
    using Braletor.Galrovio.Revit.Plugin.Interfaces;
    using Options;
    using ViewModels;
    using Entities;
    using System.Collections.Generic;
    using Math = System.Math;

    /// <summary>
    /// PipeSlopeView.xaml 的交互逻辑
    /// </summary>
    public partial class PipeSlopeView
    {
        /// <summary>
        /// 初始化<see cref="PipeSlopeView"/>
        /// </summary>
        /// <param name="config"></param>
        public PipeSlopeView(IUIConfig<PipeSlopeOptions> config)
            : base(new PipeSlopeViewModel(config))
        {
            // Both window handlers flush pending text in UniformSlopeValueBox to its binding, so a
            // typed uniform slope reaches the source even when the box has not lost focus.
            PreviewMouseDown += PipeSlopeView_PreviewMouseDown;
            MouseLeave += PipeSlopeView_MouseLeave;
            InitializeComponent();
        }

        /// <summary>
        /// 按照指定的列排序
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="sortByColumn"></param>
        /// <param name="sortDirection"></param>
        public static void SortDataGrid(DataGrid dataGrid, int sortByColumn = 0,
            ListSortDirection sortDirection = ListSortDirection.Ascending)
        {
            // Rows are always sorted by the Diameter property whatever sortByColumn is; that
            // argument only chooses which column header shows the sort arrow, and it must be a
            // valid column index.
            dataGrid.Items.SortDescriptions.Clear();
            dataGrid.Items.SortDescriptions.Add(new SortDescription("Diameter", sortDirection));

            // The arrow is cleared on every column first, so only the chosen column shows a
            // direction.
            dataGrid.Columns.ToList().ForEach(column => column.SortDirection = null);
            dataGrid.Columns[sortByColumn].SortDirection = sortDirection;
            dataGrid.Items.Refresh();
        }

        #region 事件处理

        /// <summary>
        /// 管径列文本框失去焦点后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DiameterColumnBox_OnLostFocus(object sender, RoutedEventArgs e)
        {
            ValidateDiameterColumnEditing(sender as TextBox);
        }

        /// <summary>
        /// 鼠标离开管径列文本框后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DiameterColumnBox_OnMouseLeave(object sender, MouseEventArgs e)
        {
            ValidateDiameterColumnEditing(sender as TextBox);
        }

        /// <summary>
        /// 在管径文本框内预览回车事件后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DiameterColumnBox_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ValidateDiameterColumnEditing(sender as TextBox);
            }
        }

        /// <summary>
        /// 在管径列编辑框预览输入内容时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DiameterColumnBox_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                string srcString = textBox.Text;
                string ins = e.Text;
                // The check uses the text as it would read after inserting the input at
                // SelectionStart: text 12, caret at 1 and input 5 give 152. The keystroke is
                // blocked if that text fails invariant-culture parsing or is not above zero, so
                // typing 0, '-' or '.' into an empty box is rejected.
                if (!double.TryParse(srcString.Insert(textBox.SelectionStart, ins), NumberStyles.Float, CultureInfo.InvariantCulture, out double newVal) ||
                    newVal <= 0)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// 管径列编辑框加载后全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DiameterColumnBox_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                // Selecting all the text as soon as the cell editor loads puts the existing value
                // in the selection for the next input.
                SelectAllInBox(textBox);
            }
        }

        /// <summary>
        /// 坡度编辑框加载后全选处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SlopeColumnBox_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                SelectAllInBox(textBox);
            }
        }

        /// <summary>
        /// 编辑框加载后的全选实现
        /// </summary>
        /// <param name="textBox"></param>
        private void SelectAllInBox(TextBox textBox)
        {
            Keyboard.Focus(textBox);
            // The box is focused first so the caret move and the selection apply to the box the
            // user is editing.
            textBox.CaretIndex = textBox.Text.Length;
            textBox.SelectAll();
        }

        /// <summary>
        /// 鼠标离开窗口后提交统一坡度的输入
        /// </summary>
        private void PipeSlopeView_MouseLeave(object sender, MouseEventArgs e)
        {
            UpdateTextBox(UniformSlopeValueBox);
        }

        /// <summary>
        /// 在窗口内按下鼠标时提交统一坡度的输入
        /// </summary>
        private void PipeSlopeView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            UpdateTextBox(UniformSlopeValueBox);
        }

        /// <summary>
        /// 坡度编辑框失去焦点后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SlopeColumnBox_OnLostFocus(object sender, RoutedEventArgs e)
        {
            ValidateSlopeColumnEditing(sender as TextBox);
        }

        /// <summary>
        /// 鼠标离开管径坡度框后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SlopeColumnBox_OnMouseLeave(object sender, MouseEventArgs e)
        {
            ValidateSlopeColumnEditing(sender as TextBox);
        }

        /// <summary>
        /// 在坡度文本框内预览回车事件后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SlopeColumnBox_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ValidateSlopeColumnEditing(sender as TextBox);
            }
        }

        /// <summary>
        /// 在坡度列编辑框预览输入内容时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SlopeColumnBox_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                string srcString = textBox.Text;
                string ins = e.Text;
                // This differs from the diameter filter only by allowing zero: typing 0 into an
                // empty box gives 0, which passes here but is blocked for a diameter.
                if (!double.TryParse(srcString.Insert(textBox.SelectionStart, ins), NumberStyles.Float, CultureInfo.InvariantCulture, out double newVal) ||
                    newVal < 0)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// 将文本框中尚未提交的内容更新到绑定源
        /// </summary>
        /// <param name="textBox"></param>
        private void UpdateTextBox(TextBox textBox)
        {
            BindingExpression exp = textBox.GetBindingExpression(TextBox.TextProperty);
            // IsDirty is true when the box holds a value not yet written to its source; the null
            // check covers a box with no Text binding.
            if (exp?.IsDirty == true)
                exp.UpdateSource();
        }

        /// <summary>
        /// 验证每一个管径/坡度映射对的合法性
        /// </summary>
        /// <param name="diameterBoxInEditing"></param>
        private void ValidateDiameterColumnEditing(TextBox diameterBoxInEditing)
        {
            // Callers pass sender as TextBox, so a sender of any other type arrives as null and is
            // ignored.
            if (diameterBoxInEditing == null)
                return;
            // Unparsable text, or a value equal to zero by IsEqualTo, rolls the cell back and
            // skips both the commit and the re-sort.
            if (!double.TryParse(diameterBoxInEditing.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double newDiameterVal) ||
                newDiameterVal.IsEqualTo(0))
            {
                CovariantSlopesDataGrid.CancelEdit();
                return;
            }

            // A negative diameter is replaced in the box by its absolute value before the commit,
            // so -50 is committed as 50.
            if (newDiameterVal < 0)
            {
                newDiameterVal = Math.Abs(newDiameterVal);
                diameterBoxInEditing.Text = newDiameterVal.ToString(CultureInfo.InvariantCulture);
            }

            {
                // The duplicate check runs only when ItemsSource is a List<DiameterSlopePair>; any
                // other source type skips it.
                if (CovariantSlopesDataGrid.ItemsSource is
                    List<DiameterSlopePair> data)
                {
                    // A diameter already used by another row cancels the edit, keeping diameters
                    // unique; the current row is excluded by comparing list index with the current
                    // item's list index.
                    if (data.Where(pair => data.IndexOf(pair) !=
                                           data.IndexOf((DiameterSlopePair)CovariantSlopesDataGrid
                                               .CurrentItem))
                        .Select(pair => pair.Diameter)
                        .Contains(newDiameterVal))
                    {
                        CovariantSlopesDataGrid.CancelEdit();
                    }
                }
            }
            // After the commit the rows are re-sorted in ascending Diameter order, so changing 15
            // to 100 in rows 15, 20 and 25 moves the edited row to the end.
            CovariantSlopesDataGrid.CommitEdit();
            SortDataGrid(CovariantSlopesDataGrid, 0,
                ListSortDirection.Ascending);
            CovariantSlopesDataGrid.Items.Refresh();
        }

        /// <summary>
        /// 验证每一个坡度修改的合法性
        /// </summary>
        /// <param name="textBox"></param>
        private void ValidateSlopeColumnEditing(TextBox textBox)
        {
            // Only text that fails to parse cancels a slope edit; zero is an accepted slope.
            if (!double.TryParse(textBox.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double newSlopeVal))
            {
                CovariantSlopesDataGrid.CancelEdit();
                return;
            }
            // A negative slope is replaced in the box by its absolute value before the commit, so
            // -0.5 becomes 0.5.
            if (newSlopeVal < 0)
            {
                textBox.Text = Math.Abs(newSlopeVal).ToString(CultureInfo.InvariantCulture);
            }
            // No re-sort follows, because the rows are ordered by diameter and a slope edit does
            // not change it.
            CovariantSlopesDataGrid.CommitEdit();
            CovariantSlopesDataGrid.Items.Refresh();
        }

        #endregion
    }
}
