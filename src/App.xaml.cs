using System.Windows;

namespace WELMETIA
{
    /// <summary>
    /// App.xaml 的交互逻辑：启动主窗口
    /// </summary>
    public partial class App : Application
    {
    }
}
