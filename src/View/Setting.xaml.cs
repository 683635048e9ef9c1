/*
 * Settings window with three jobs. It compares the installed version with the newest row of the
 * SNSGversion table, and it switches among three skins. It also marks the chosen menu entry by
 * colour. Each skin handler writes the same set of Properties.Settings.Default keys and then saves
 * them. Those keys are image paths, colour codes and three radio flags, of which exactly one is
 * set true. Closing the window also saves settingcontrol as true.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace WELMETIA.View
{
    /// <summary>
    /// Setting.xaml 的交互逻辑
    /// </summary>
    public partial class Setting : Window
    {
        /// <summary>
        /// Installed version, read once when the window is created. It is compared as three
        /// dot-separated integers.
        /// </summary>
        private string ver = Properties.Settings.Default.version;
        public Setting()
        {
            InitializeComponent();
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }
        private void Close(object sender, RoutedEventArgs e)
        {
            // The handler keeps running after Close, so the setting below is still saved.
            this.Close();
            Properties.Settings.Default.settingcontrol = true;
            Properties.Settings.Default.Save();
        }
        private void Little(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void MainGrid_MouseMove(object sender, MouseEventArgs e)
        {
            //鼠标移动
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void Checkversion(object sender, RoutedEventArgs e)
        {
            // Sorted newest first, so row 0 is the latest release.
            string sql = "select * from SNSGversion order by update_time desc";

            DataTable dt = DBhelp.Getdt(sql);
            // DBhelp出错时返回空表（如数据库无法连接）
            if (dt.Rows.Count == 0)
            {
                MessageBox.Show("无法获取最新版本信息", "提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            string vv = dt.Rows[0]["version"].ToString();
            
            // Both strings need at least three numeric parts, or the indexing or Convert.ToInt32
            // below throws.
            string[] verlist1 = ver.Split('.');
            string[] verlist2 = vv.Split('.');
            // 逐位比较：前一位相同时才比较后一位
            if (Convert.ToInt32(verlist2[0])>Convert.ToInt32(verlist1[0]) 
                || Convert.ToInt32(verlist2[0]) == Convert.ToInt32(verlist1[0]) && (Convert.ToInt32(verlist2[1]) > Convert.ToInt32(verlist1[1])
                || Convert.ToInt32(verlist2[1]) == Convert.ToInt32(verlist1[1]) && Convert.ToInt32(verlist2[2]) > Convert.ToInt32(verlist1[2])))
            {
                // For example, local 1.2.9 against remote 1.3.0 has equal majors and a higher
                // remote minor, so it lands here. Local 1.3.0 against remote 1.2.9, or equal
                // versions, lands in the else branch.
                MessageBox.Show("请下载最新版本", "提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else
            {
                MessageBox.Show("已经是最新版本", "提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Blue skin: sets every skin key, then saves.
        /// </summary>
        private void Blue(object sender, RoutedEventArgs e)//蓝色皮肤
        {
            //主页LOGO
            Properties.Settings.Default.mainback = "http://www.skins.example/WELMETIA/Images/mainback.jpg";
            //主页中心图片
            Properties.Settings.Default.mainlogo = "http://www.skins.example/WELMETIA/Images/welmetia.png";
            //主页字体颜色
            Properties.Settings.Default.fontcolor = "#1C57A0";

            //子页LOGO
            Properties.Settings.Default.titlelogo = "http://www.skins.example/WELMETIA/Images/snsgimg60.png";
            //子页标题样式
            Properties.Settings.Default.titlecolor = "#64BCE0";
            //子页格子样式
            Properties.Settings.Default.gridcolor = "#BCE9FC";
            //子页中心图片
            Properties.Settings.Default.childlogo = "http://www.skins.example/WELMETIA/Images/snsgimg60.png";

            //子页天平样式
            Properties.Settings.Default.radiobutton1 = true;
            // Exactly one flag is true per skin: the first for blue, the second for yellow, the
            // third for grey.
            Properties.Settings.Default.radiobutton2 = false;
            Properties.Settings.Default.radiobutton3 = false;


            //子页鼠标进入某一列时样式
            Properties.Settings.Default.hover = "#64BCDF";
            //子页选择心侧栏的鼠标进入样式
            Properties.Settings.Default.listhover = "#E5F3FB";
            //子页选择新侧栏之后，新侧栏的样式
            Properties.Settings.Default.listselected = "#CBE8F6";
            //设置中刷新的图标
            Properties.Settings.Default.refresh = "http://www.skins.example/WELMETIA/Images/refreshblue.png";

            // Nothing is persisted until Save is called.
            Properties.Settings.Default.Save();
        }
        private void Yellow(object sender, RoutedEventArgs e)//黄色皮肤
        {
            //主页LOGO
            Properties.Settings.Default.mainback = "http://www.skins.example/WELMETIA/Images/mainback2.jpg";
            //主页中心图片
            Properties.Settings.Default.mainlogo = "http://www.skins.example/WELMETIA/Images/mainlogo2.png";
            //主页字体颜色
            Properties.Settings.Default.fontcolor = "#58472E";

            //子页LOGO
            Properties.Settings.Default.titlelogo = "http://www.skins.example/WELMETIA/Images/titlelogo2.png";
            //子页标题样式
            Properties.Settings.Default.titlecolor = "#E0CEAA";
            //子页格子样式
            Properties.Settings.Default.gridcolor = "#F2E7D1";
            //子页中心图片
            Properties.Settings.Default.childlogo = "http://www.skins.example/WELMETIA/Images/titlelogo2.png";

            //子页天平样式
            Properties.Settings.Default.radiobutton1 = false;
            // Yellow selects the second flag.
            Properties.Settings.Default.radiobutton2 = true;
            Properties.Settings.Default.radiobutton3 = false;

            //子页鼠标进入某一列时样式
            Properties.Settings.Default.hover = "#E0CEAA";
            //子页选择心侧栏的鼠标进入样式
            Properties.Settings.Default.listhover = "#FFFAF0";
            //子页选择新侧栏之后，新侧栏的样式
            Properties.Settings.Default.listselected = "#FFEFD5";
            //设置中刷新的图标
            Properties.Settings.Default.refresh = "http://www.skins.example/WELMETIA/Images/refreshyello.png";

            // Saves the yellow skin.
            Properties.Settings.Default.Save();
        }
        private void Grey(object sender, RoutedEventArgs e)//灰色皮肤
        {
            //主页LOGO
            Properties.Settings.Default.mainback = "http://www.skins.example/WELMETIA/Images/mainback1.jpg";
            //主页中心图片
            Properties.Settings.Default.mainlogo = "http://www.skins.example/WELMETIA/Images/mainlogo1.png";
            //主页字体颜色
            Properties.Settings.Default.fontcolor = "#393E3F";

            //子页LOGO
            Properties.Settings.Default.titlelogo = "http://www.skins.example/WELMETIA/Images/titlelogo1.png";
            //子页标题样式
            Properties.Settings.Default.titlecolor = "#B8CACE";
            //子页格子样式
            Properties.Settings.Default.gridcolor = "#DFE9EA";
            //子页中心图片
            Properties.Settings.Default.childlogo = "http://www.skins.example/WELMETIA/Images/titlelogo1.png";

            //子页天平样式
            Properties.Settings.Default.radiobutton1 = false;
            // Grey selects the third flag.
            Properties.Settings.Default.radiobutton2 = false;
            Properties.Settings.Default.radiobutton3 = true;

            //子页鼠标进入某一列时样式
            Properties.Settings.Default.hover = "#B9CBCF";
            //子页选择心侧栏的鼠标进入样式
            Properties.Settings.Default.listhover = "#F8F8FF";
            //子页选择新侧栏之后，新侧栏的样式
            Properties.Settings.Default.listselected = "#DCDCDC";
            //设置中刷新的图标
            Properties.Settings.Default.refresh = "http://www.skins.example/WELMETIA/Images/refreshgrey.png";

            // Saves the grey skin.
            Properties.Settings.Default.Save();
        }
       
        /// <summary>
        /// Changecolor1 to Changecolor3 each turn one menu label white and the other two black,
        /// marking the selected entry.
        /// </summary>
        private void Changecolor1(object sender, RoutedEventArgs e)
        {
            versioncheck.Foreground = new SolidColorBrush(Colors.White);
            feedback.Foreground = new SolidColorBrush(Colors.Black);
            colorchange.Foreground = new SolidColorBrush(Colors.Black);
        }
        /// <summary>
        /// Highlights feedback.
        /// </summary>
        private void Changecolor2(object sender, RoutedEventArgs e)
        {
            versioncheck.Foreground = new SolidColorBrush(Colors.Black);
            feedback.Foreground = new SolidColorBrush(Colors.White);
            colorchange.Foreground = new SolidColorBrush(Colors.Black);
        }
        /// <summary>
        /// Highlights colorchange.
        /// </summary>
        private void Changecolor3(object sender, RoutedEventArgs e)
        {
            versioncheck.Foreground = new SolidColorBrush(Colors.Black);
            feedback.Foreground = new SolidColorBrush(Colors.Black);
            colorchange.Foreground = new SolidColorBrush(Colors.White);
        }
    }
}
