/*
 * Wraps a MenuItem model for binding. Icons and text pass straight through to the model. The
 * command is wrapped so BeforeExecuting fires ahead of the model's command. Sub-items are wrapped
 * in facades the first time they are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using Braletor.Galrovio.UI.Commands;
using Braletor.Galrovio.UI.Entities;
using Braletor.Galrovio.UI.Interfaces;
using MenuItem = Braletor.Galrovio.UI.Models.MenuItem;

namespace Braletor.Galrovio.UI.Facades
{
    public class MenuItemFacade : ObservableObject, IFacade<MenuItem>
    {
        private List<MenuItemFacade> _subMenu;

        public MenuItemFacade(MenuItem item)
        {
            Model = item;
            // Execute raises BeforeExecuting even when the model has no command. CanExecute falls
            // back to true in that case, so an item without a command stays enabled.
            Command = new DelegateCommand(parameter =>
            {
                RaiseBeforeExecuting();
                Model.Command?.Execute(parameter);
            }, parameter => Model.Command?.CanExecute(parameter) ?? true);
        }

        public ICommand Command { get; }

        public ImageSource IconActive => Model.IconActive;

        public ImageSource IconDisabled => Model.IconDisabled;

        public ImageSource IconNormal => Model.IconNormal;

        public MenuItem Model { get; }

        /// <summary>
        /// The list is built on first access and then cached, so the same child facades, with their
        /// BeforeExecuting subscribers, are returned every time. Later changes to Model.SubMenu are
        /// not picked up.
        /// </summary>
        public List<MenuItemFacade> SubMenu => _subMenu ?? (_subMenu = Model.SubMenu.Select(m => new MenuItemFacade(m)).ToList());

        public string Text => Model.Text;

        public event EventHandler BeforeExecuting;

        private void RaiseBeforeExecuting()
        {
            BeforeExecuting?.Invoke(this, EventArgs.Empty);
        }
    }
}
