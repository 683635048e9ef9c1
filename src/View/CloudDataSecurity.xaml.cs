/*
 * Page shown in MainWindow's frame with its own back, drag, minimise and close buttons; the last
 * three act on the window held in ParentWindow, which must be set before they fire or they throw
 * NullReferenceException.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace WELMETIA.View
{
    /// <summary>
    /// CloudDataSecurity.xaml 的交互逻辑：云端数据安全保护
    /// </summary>
    public partial class CloudDataSecurity : Page
    {
        private MainWindow parentWindow;
        public MainWindow ParentWindow
        {
            get { return parentWindow; }
            set { parentWindow = value; }
        }

        public CloudDataSecurity()
        {
            InitializeComponent();
        }

        private void Back_Click(object sender, RoutedEventArgs e)
        {
            // Back shrinks the page's Height from 850 to 0 over 0.15 s; Begin returns at once, so
            // More.Delay(180) is called before the content is set to "", which MainWindow's
            // Frame_Navigated turns into a transparent frame.
            Storyboard sb = new Storyboard();
            DoubleAnimation da = new DoubleAnimation();
            da.From = 850;
            da.To = 0;
            da.Duration = new Duration(TimeSpan.FromSeconds(0.15));
            Storyboard.SetTarget(da, this);
            Storyboard.SetTargetProperty(da, new PropertyPath("Height"));
            sb.Children.Add(da);
            sb.Begin();
            More.Delay(180);
            NavigationService.Content = "";
        }

        private void MainGrid_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                parentWindow.DragMove();
            }
        }

        private void Little(object sender, RoutedEventArgs e)
        {
            parentWindow.WindowState = WindowState.Minimized;
        }

        private void Close(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("是否关闭雒盾社交网络安全卫士？", "提示", MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
            {
                // As in MainWindow's close handler, the settings flag is reset and saved before
                // shutdown.
                Properties.Settings.Default.settingcontrol = true;
                Properties.Settings.Default.Save();
                Application.Current.Shutdown();
            }
        }
    }
}
