/*
 * Holds two bindable flags, UseDash and UseLine, each raising PropertyChanged on every set even
 * when the value is unchanged, and reports a fixed Name.
 */
using Braletor.Galrovio.UI.Entities;
using Braletor.Galrovio.UI.ViewModels;

namespace Braletor.Galrovio.UI.ViewModels
{
    public class DragRectangleViewModel : BaseViewModel
    {
        private bool _useDash;
        private bool _useLine;

        /// <summary>
        /// 虚线
        /// </summary>
        public bool UseDash
        {
            get { return _useDash; }
            set { {_useDash = value; OnPropertyChanged("UseDash"); } }
        }

        /// <summary>
        /// 边框
        /// </summary>
        public bool UseLine
        {
            get { return _useLine; }
            set {{  _useLine = value; OnPropertyChanged("UseLine"); }}
        }

        public override string Name { get;} = "DragRectangleViewModel";
    }
}
