using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace Plugin.App.Wpf.Controls
{
    /// <summary>
    /// Вью модель для статуной панели
    /// <see cref="StatusPanel"/>
    /// </summary>
    public class StatusPanelViewModel : ReactiveObject
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public StatusPanelViewModel()
        {
            
        }

        /// <summary>
        /// Текст
        /// </summary>
        [Reactive]
        public string Text { get; set; }

        /// <summary>
        /// Статус 
        /// </summary>
        [Reactive]
        public StatusPanelState State { get; set; }
    }
}
