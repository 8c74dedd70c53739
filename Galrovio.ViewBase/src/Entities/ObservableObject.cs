using System.ComponentModel;
using System.Runtime.CompilerServices;
using Braletor.Galrovio.Tools.Logger;

namespace Braletor.Galrovio.UI.Entities
{
    /// <summary>
    /// 可通知属性变化的对象，日志与容器来自 LogObject。
    /// </summary>
    public abstract class ObservableObject : LogObject, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
