/*
 * Polls network speed figures every 0.8 seconds and exposes them as bindable properties for the
 * widget. A DispatcherTimer started in the constructor calls Timer_Tick. Timer_Tick asks
 * DataTracker to refresh, copies its current and peak upload and download pairs into four
 * properties, and appends the download figure to a chart series capped at ten points. Each setter
 * raises a change notification through the base class only when the value differs. Background and
 * popup border brushes are built from the current theme colours once, at construction.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using System.Windows.Threading;
using CHandler;
using LiveCharts;
using LiveCharts.Defaults;
using ThemeColorInterop;

namespace JallaLio
{
    public class WindowViewModel : BaseViewModel
    {
        /// <summary>
        /// A DispatcherTimer raises Tick on the thread that created it, so Timer_Tick can update
        /// bound properties and the chart series without marshalling.
        /// </summary>
        private readonly DispatcherTimer _timer = new DispatcherTimer();
        private Random r = new Random();

        [DebuggerBrowsable(DebuggerBrowsableState.Never)] // 定义一个私有变量用于存储下载速度
        private ulong _downSpeed;

        /// <summary>
        /// 下载速度
        /// </summary>
        public ulong DownSpeed
        {
            [MethodImpl(MethodImplOptions.NoInlining)] // 确保该方法不被优化内联
            get => _downSpeed;

            [MethodImpl(MethodImplOptions.NoInlining)] // 确保该方法不被优化内联
            set
            {
                // Equal readings return early, so a steady speed raises no PropertyChanged and the
                // bindings are left alone.
                if (_downSpeed == value) return;
                _downSpeed = value;
                OnPropertyChanged(nameof(DownSpeed)); // 触发属性变更通知
            }
        }


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ulong _upSpeed;

        /// <summary>
        /// 上传速度
        /// </summary>
        public ulong UpSpeed
        {
            [MethodImpl(MethodImplOptions.NoInlining)] // 确保该方法不被优化内联
            get => _upSpeed;

            [MethodImpl(MethodImplOptions.NoInlining)] // 确保该方法不被优化内联
            set
            {
                if (_upSpeed == value) return;
                _upSpeed = value;
                OnPropertyChanged(nameof(UpSpeed)); // 触发属性变更通知
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ulong _downMaxSpeed;

        /// <summary>
        /// 下载速度
        /// </summary>
        public ulong DownMaxSpeed
        {
            [MethodImpl(MethodImplOptions.NoInlining)] // 确保该方法不被优化内联
            get => _downMaxSpeed;

            [MethodImpl(MethodImplOptions.NoInlining)] // 确保该方法不被优化内联
            set
            {
                if (_downMaxSpeed == value) return;
                _downMaxSpeed = value;
                OnPropertyChanged(nameof(DownMaxSpeed)); // 触发属性变更通知
            }
        }


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ulong _upMaxSpeed;

        /// <summary>
        /// 上传速度
        /// </summary>
        public ulong UpMaxSpeed
        {
            [MethodImpl(MethodImplOptions.NoInlining)] // 确保该方法不被优化内联
            get => _upMaxSpeed;

            [MethodImpl(MethodImplOptions.NoInlining)] // 确保该方法不被优化内联
            set
            {
                if (_upMaxSpeed == value) return;
                _upMaxSpeed = value;
                OnPropertyChanged(nameof(UpMaxSpeed)); // 触发属性变更通知
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Brush _backgroundBrush;

        public Brush BackgroundBrush
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _backgroundBrush;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (Equals(_backgroundBrush, value)) return; // 如果背景颜色没有变化则返回
                _backgroundBrush = value;
                OnPropertyChanged(nameof(BackgroundBrush)); // 触发属性变更通知
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Brush _popupBorder;

        public Brush PopupBorder
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _popupBorder;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (Equals(_popupBorder, value)) return;
                _popupBorder = value;
                OnPropertyChanged(nameof(PopupBorder)); // 触发属性变更通知
            }
        }

        /// <summary>
        /// Rolling history of download speed that feeds the chart; Timer_Tick keeps it at no more
        /// than ten points.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ChartValues<ObservableValue> _downSpeedValue;

        /// <summary>
        /// 下载速度
        /// </summary>
        public ChartValues<ObservableValue> DownSpeedValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _downSpeedValue;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (Equals(_downSpeedValue, value)) return;
                _downSpeedValue = value;
                OnPropertyChanged(nameof(DownSpeedValue)); // 触发属性变更通知
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WindowViewModel()
        {
            // Ticks are dispatched only after this constructor returns, so DownSpeedValue below is
            // assigned before Timer_Tick first reads it.
            _timer.Interval = TimeSpan.FromSeconds(0.8);
            _timer.Tick += Timer_Tick; // 设置计时器事件处理
            _timer.Start(); // 启动计时器

            DownSpeedValue = new ChartValues<ObservableValue>();

            // Colours are looked up by key in the current theme only here; no code in this class
            // rebuilds the brushes afterwards.
            var popupBorderColor = ThemeColorEntry.SelectCurrent().ResolveColor("PopupBorderColor");

            PopupBorder = new SolidColorBrush(popupBorderColor);

            var backgroundColor = ThemeColorEntry.SelectCurrent().ResolveColor("BackgroundColor");

            BackgroundBrush = new SolidColorBrush(backgroundColor);
        }


        /// <summary>
        /// 定义一个 Timer_Tick方法，该方法在计时器间隔到达时被调用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]

        private void Timer_Tick(object sender, EventArgs e)
        {
            // The oldest point is dropped before the new one is added, so the series never exceeds
            // ten points. At count 10, one is removed and one added, so the chart spans about 8
            // seconds at 0.8 s per tick.
            if (DownSpeedValue.Count == 10) DownSpeedValue.RemoveAt(0);

            // FetchData is called before CurrentSpeed and MaxSpeed are read, and both are
            // deconstructed as pairs with upload first and download second.
            DataTracker.FetchData();

            var (upSpeed, downSpeed) = DataTracker.CurrentSpeed;

            DownSpeed = downSpeed;
            UpSpeed = upSpeed;

            var (upMaxSpeed, downMaxSpeed) = DataTracker.MaxSpeed;

            DownMaxSpeed = downMaxSpeed;
            UpMaxSpeed = upMaxSpeed;

            // Reads back the DownSpeed just set and divides by 1024 in integer arithmetic, so 1536
            // plots as 1 and any value below 1024 plots as 0.
            DownSpeedValue.Add(new ObservableValue(DownSpeed / 1024));
        }
    }
}
