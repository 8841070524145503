using ReactiveUI;
using ReactiveUI.SourceGenerators;

namespace Plugin.App.Wpf.Controls
{
    /// <summary>
    /// Вью модель для статуной панели
    /// <see cref="StatusPanel"/>
    /// </summary>
    public partial class StatusPanelViewModel : ReactiveObject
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
        public partial string Text { get; set; }

        /// <summary>
        /// Статус 
        /// </summary>
        [Reactive]
        public partial StatusPanelState State { get; set; }
    }
}
