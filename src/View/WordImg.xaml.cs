/*
 * Shows an image that a server renders for a keyword. The constructor fills ten shortcut buttons
 * from the keyword service. A search, typed or taken from a shortcut, puts GO into its loading
 * state and builds a query URL from the configured base address. A thread-pool thread then
 * downloads the response into memory and hands it to the UI dispatcher, which decodes it into the
 * image control or shows a no-data message. The button is restored afterwards. The drag and
 * minimise handlers use ParentWindow, so it must be assigned first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using System.IO;
using System.Net;

namespace WELMETIA.View
{
    /// <summary>
    /// WordImg.xaml 的交互逻辑
    /// </summary>
    public partial class WordImg : Page
    {
        private MainWindow parentWindow;
        public MainWindow ParentWindow
        {
            get { return parentWindow; }
            set { parentWindow = value; }
        }

        //主界面创建
        public WordImg()
        {
            InitializeComponent();
            loadKeyWords();
            // DataContext is set only after ButtonLabels has been filled, so bindings against this
            // page see the finished list.
            this.DataContext = this;
        }

        /// <summary>
        /// 界面创建是加载前10的关键字
        /// </summary>
        public List<string> ButtonLabels { get; set; }
        /// <summary>
        /// 加载关键词
        /// </summary>
        private void loadKeyWords(){
            // The list must hold at least ten entries, because the assignments below index 0 to 9
            // directly; a shorter list throws during construction.
            WELMETIA.Service.WordImgService userService = new WELMETIA.Service.UserServiceImpl.WordImgServiceImpl();
            ButtonLabels = userService.getKeyWordsList();
            Key1.Content = ButtonLabels[0];
            Key2.Content = ButtonLabels[1];
            Key3.Content = ButtonLabels[2];
            Key4.Content = ButtonLabels[3];
            Key5.Content = ButtonLabels[4];
            Key6.Content = ButtonLabels[5];
            Key7.Content = ButtonLabels[6];
            Key8.Content = ButtonLabels[7];
            Key9.Content = ButtonLabels[8];
            Key10.Content = ButtonLabels[9];
        }


        private ObservableCollection<spreadlist> spreadlists = new ObservableCollection<spreadlist>();
        private void Close(object sender, RoutedEventArgs e)
        {
            // Answering Yes stores settingcontrol as true and saves the settings before shutting
            // down, so the flag persists to the next start.
            if (MessageBox.Show("是否关闭雒盾社交网络安全卫士？", "提示", MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
            {
                WELMETIA.Properties.Settings.Default.settingcontrol = true;
                WELMETIA.Properties.Settings.Default.Save();
                Application.Current.Shutdown();
            }
        }

        private void Back_Click(object sender, RoutedEventArgs e)
        {
            // Collapses the page height from 850 to 0 over 0.15 s. It then waits 180 ms, a little
            // longer than the 150 ms animation, so the collapse finishes before the hosting
            // frame's content is cleared.
            System.Windows.Media.Animation.Storyboard sb = new System.Windows.Media.Animation.Storyboard();
            System.Windows.Media.Animation.DoubleAnimation showAnimation = new System.Windows.Media.Animation.DoubleAnimation();
            showAnimation.From = 850;
            showAnimation.To = 0;
            showAnimation.Duration = new Duration(TimeSpan.FromSeconds(0.15));
            System.Windows.Media.Animation.Storyboard.SetTarget(showAnimation, this);
            System.Windows.Media.Animation.Storyboard.SetTargetProperty(showAnimation, new PropertyPath("Height"));
            sb.Children.Add(showAnimation);
            sb.Begin();
            Delay(180);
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

        public static void Delay(int mm)
        {
            // Busy-waits on the calling thread until mm milliseconds after entry, calling
            // DispatcherHelper.DoEvents on every pass instead of sleeping; Delay(180) returns once
            // the clock passes start plus 180 ms.
            DateTime _Now = DateTime.Now;
            while (_Now.AddMilliseconds(mm) > DateTime.Now)
            {
                DispatcherHelper.DoEvents();
            }
        }



        private void Start_Click(object sender, RoutedEventArgs e)
        {

            isload();
            string word = content.Text.Trim();
            wordimg.Source = null;
            errorlable.Content = "";

            // Both combo boxes need a selected ComboBoxItem with a Tag, or the cast or ToString
            // throws before any request is made.
            string type = ((ComboBoxItem)select.SelectedItem).Tag.ToString();
            string times = ((ComboBoxItem)time_s.SelectedItem).Tag.ToString();

            // Only the keyword is escaped, and the two Tag values are appended as they are; the
            // keyword "a b", for example, is sent as word=a%20b.
            string url = WELMETIA.Properties.Settings.Default.wordimgurl + "?time_s=" + times + "&word=" + Uri.EscapeDataString(word) + "&word_type=" + type;
            ThreadPool.QueueUserWorkItem((obj) =>
            {
                WebRequest request = WebRequest.Create(url);
                // -1 means no timeout, so the worker stays blocked until the server answers or the
                // connection fails.
                request.Timeout = -1;
                try
                {
                using (WebResponse response = request.GetResponse())
                {
                Stream resStream = response.GetResponseStream();
                // Copies the body in 1024-byte chunks until Read returns 0, which leaves the
                // MemoryStream positioned at its end; imgshow rewinds it before decoding.
                byte[] bytes = new byte[1024];
                Stream stream = new MemoryStream();
                long length = 0;
                int readLength = resStream.Read(bytes, 0, bytes.Length);
                while (readLength > 0)
                {
                    stream.Write(bytes, 0, readLength);
                    length += readLength;
                    readLength = resStream.Read(bytes, 0, bytes.Length);
                }
                // The decode is queued with BeginInvoke before noload is sent with Invoke below,
                // so the dispatcher handles the image before it restores the button.
                wordimg.Dispatcher.BeginInvoke(new imgshowsetter(imgshow), stream);


                            resStream.Close();
                }
                }
                catch (Exception)
                {
                    // Any failure in the request or the read shows the no-data message, and the
                    // button is still restored below.
                    errorlable.Dispatcher.BeginInvoke(new errorshowsetter(errorshow));
                }
                GO.Dispatcher.Invoke(new noload_dg(noload));


            });
        }

       
        public delegate void errorshowsetter();
        private void errorshow()
        {
            // Builds the message from the selected search type's display text with 数据 removed,
            // prefixed by 无相关.
            string key = ((ComboBoxItem)select.SelectedItem).Content.ToString().Replace("数据", "").Trim();
            errorlable.Content = "无相关" + key;
        }

        public delegate void imgshowsetter(Stream stream);
        private void imgshow(Stream stream)
        {

            try
            {
                // Rewinds the stream the worker filled, and OnLoad makes the bitmap read all of it
                // during EndInit.
                stream.Position = 0;
                BitmapImage image = new BitmapImage();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.BeginInit();
                image.StreamSource = stream;
                image.EndInit();

                wordimg.Source = image;
            }
            catch (Exception)
            {

                // A body that cannot be decoded is reported like a failed request; the worker's
                // later noload call just sets the same values again.
                errorlable.Dispatcher.BeginInvoke(new errorshowsetter(errorshow));
                GO.Dispatcher.Invoke(new noload_dg(noload));
            }
        }


        private delegate void noload_dg();
        private void noload()
        {
            loading.Opacity = 0;
            GO.Content = "检测";
            GO.IsEnabled = true;
            GO.Opacity = 1;
        }

        private void isload()
        {
            // Disables and hides GO while a request runs, so GO cannot start a second search until
            // noload re-enables it.
            GO.Content = "检测中...";
            GO.IsEnabled = false;
            GO.Opacity = 0;
            loading.Opacity = 1;
        }

        private void Go_DataV(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://datav.aliyuncs.com/share/d0886637a992f4787397d76b9dc82967");
        }
        /// <summary>
        /// 前10关键字按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void keyWord_Click(object sender, RoutedEventArgs e)
        {
            // Searches for the clicked shortcut's label. It fills the text box with the label and
            // resets the type selector to its first item and the time selector to its fourth.
            // time_s is sent as the literal 99 rather than read from that item's Tag. The download
            // then follows the same path as Start_Click.
            Button btn = (Button)sender;
            string word = "";
            word = btn.Content.ToString();
            isload();
            string v = "";
            v = word;
            content.Text = word;
            wordimg.Source = null;
            errorlable.Content = "";

            select.SelectedIndex = 0;
            string type = ((ComboBoxItem)select.SelectedItem).Tag.ToString();
            time_s.SelectedIndex = 3;
            string times = "99";

            string url = WELMETIA.Properties.Settings.Default.wordimgurl + "?time_s=" + times + "&word=" + Uri.EscapeDataString(v) + "&word_type=" + type;
            ThreadPool.QueueUserWorkItem((obj) =>
            {
                WebRequest request = WebRequest.Create(url);
                request.Timeout = -1;
                try
                {
                using (WebResponse response = request.GetResponse())
                {
                Stream resStream = response.GetResponseStream();
                byte[] bytes = new byte[1024];
                Stream stream = new MemoryStream();
                long length = 0;
                int readLength = resStream.Read(bytes, 0, bytes.Length);
                while (readLength > 0)
                {
                    stream.Write(bytes, 0, readLength);
                    length += readLength;
                    readLength = resStream.Read(bytes, 0, bytes.Length);
                }
                wordimg.Dispatcher.BeginInvoke(new imgshowsetter(imgshow), stream);


                resStream.Close();
                }
                }
                catch (Exception)
                {
                    errorlable.Dispatcher.BeginInvoke(new errorshowsetter(errorshow));
                }
                GO.Dispatcher.Invoke(new noload_dg(noload));

            });
        }

      
    }
}
