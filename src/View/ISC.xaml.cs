/*
 * Shows rows from the "ISC" source one page at a time, with level, cross flag and contact details,
 * and hosts the page's window buttons. The constructor runs loadlist, which takes sqlcount and
 * pagecount from PageChange and fetches page pagein. Each navigation handler fetches a DataTable
 * through PageChange with the same selectweb and listnum and hands it to load, which refills
 * spreadlists and writes the page number into pageindex. Handlers read the current page back from
 * pageindex.Text, so that box holds the live page state. ParentWindow must be set before the page
 * is dragged or minimized.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Collections.ObjectModel;
using System.Data;
using static System.Net.WebRequestMethods;
using File = System.IO.File;
using Path = System.IO.Path;
using System.Windows.Media.Animation;
using System.Windows.Threading;
namespace WELMETIA.View
{
    /// <summary>
    /// ISC.xaml 的交互逻辑
    /// </summary>
    public partial class ISC : Page
    {
        /// <summary>
        /// Total row count from PageChange.Getcount; only loadlist and Refresh_Click update it, so
        /// pagecount goes stale until a refresh.
        /// </summary>
        private int sqlcount;
        private int pagecount;
        private int pagein = 1;
        private int listnum = 13;
        private string selectweb = "ISC";
        /// <summary>
        /// Reused for every page: load clears and refills it in place, so the ListBox stays bound
        /// to one instance.
        /// </summary>
        private ObservableCollection<spreadlist> spreadlists = new ObservableCollection<spreadlist>();

        private MainWindow parentWindow;
        public MainWindow ParentWindow
        {
            get { return parentWindow; }
            set { parentWindow = value; }
        }
        public ISC()
        {
            InitializeComponent();
            loadlist();
        }

        /// <summary>
        /// The count comes first because GetData takes sqlcount and pagecount as inputs.
        /// </summary>
        private void loadlist()
        {
            sqlcount = PageChange.Getcount(selectweb,"");
            pagecount = PageChange.count(sqlcount, listnum);
            pagenum.Text = pagecount.ToString();
            DataTable dataTable = PageChange.GetData(pagein, sqlcount, pagecount, listnum, selectweb,"");
            load(dataTable, pagein.ToString());
        }

        /// <summary>
        /// Level "1", "2" and "3" map to 低, 中 and 高 with the matching icon, and any other value,
        /// including empty, falls back to 低. An isCross of "1" gives 是 and anything else gives 否. A
        /// blank or whitespace active or notice value shows as "---". An empty table leaves the
        /// list empty.
        /// </summary>
        private void load(DataTable dt, string page)
        {
            spreadlists.Clear();
            foreach (DataRow row in dt.Rows)
            {
                string tislevel = row["level"].ToString();
                string str = "";
                string kuo = "否";
                if (row["isCross"].ToString() == "1")
                {
                    kuo = "是";
                }
                switch (tislevel)
                {
                    case "1":
                        tislevel = "低";
                        str = "http://images.example/WELMETIA/Images/low.png";
                        break;
                    case "2":
                        tislevel = "中";
                        str = "http://images.example/WELMETIA/Images/middle.png";
                        break;
                    case "3":
                        tislevel = "高";
                        str = "http://images.example/WELMETIA/Images/high.png";
                        break;
                    default:
                        tislevel = "低";
                        str = "http://images.example/WELMETIA/Images/low.png";
                        break;
                }
                string act = "---";
                if (!string.IsNullOrWhiteSpace(row["active"].ToString()))
                {
                    act = row["active"].ToString();
                }
                string inf = "---";
                if (!string.IsNullOrWhiteSpace(row["notice"].ToString()))
                {
                    inf = row["notice"].ToString();
                }
                spreadlists.Add(new spreadlist(row["UserName"].ToString(), act, inf, tislevel, kuo, str, row["Email"].ToString(), row["RegPhone"].ToString(), row["registerTime"].ToString()));
            }
            test.ItemsSource = spreadlists;
            pageindex.Text = page;
        }

        private void Close(object sender, RoutedEventArgs e)
        {
            // Only a Yes answer saves settingcontrol as true and shuts the application down; No
            // leaves everything running.
            if (MessageBox.Show("是否关闭星河社交网络安全卫士？", "提示", MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
            {
                WELMETIA.Properties.Settings.Default.settingcontrol = true;
                WELMETIA.Properties.Settings.Default.Save();
                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// Shrinks Height from 850 to 0 over 150 ms. Delay(180) then waits a little longer than
        /// that while pumping events, so the shrink is seen before the navigation content is
        /// cleared.
        /// </summary>
        private void Back_Click(object sender, RoutedEventArgs e)
        {
            Storyboard storyboard = new Storyboard();
            DoubleAnimation animation = new DoubleAnimation();
            animation.From = 850;
            animation.To = 0;
            animation.Duration = TimeSpan.FromSeconds(0.15);
            Storyboard.SetTarget(animation, this);
            Storyboard.SetTargetProperty(animation, new PropertyPath("Height"));
            storyboard.Children.Add(animation);
            storyboard.Begin();
            Delay(180);
            this.NavigationService.Content = "";
        }

        private void MainGrid_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                parentWindow.DragMove();
            }
        }

        private void Little(object sender, RoutedEventArgs e)
        {
            parentWindow.WindowState = System.Windows.WindowState.Minimized;
        }

        /// <summary>
        /// Busy-waits on the calling thread for mm milliseconds, calling DispatcherHelper.DoEvents
        /// on each pass.
        /// </summary>
        public static void Delay(int mm)
        {
            DateTime current = DateTime.Now;
            while (current.AddMilliseconds(mm) > DateTime.Now)
            {
                DispatcherHelper.DoEvents();
            }
            return;
        }

        private void TextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            TxtInt(sender as TextBox);
        }

        /// <summary>
        /// Keeps the box numeric. A good parse stores the int in Tag as the last good value. A
        /// failed parse restores Tag's text, or clears the box when Tag is null, and puts the caret
        /// at the end. With Tag 12, typing "12a" reverts the text to "12". An empty box resets Tag
        /// to "".
        /// </summary>
        private void TxtInt(TextBox txt)
        {
            if (txt == null || string.IsNullOrEmpty(txt.Text))
            {
                txt.Tag = "";
                return;
            }
            try
            {
                // When trimming changes the text, this assignment raises TextChanged and reenters
                // this method with the trimmed value.
                txt.Text = txt.Text.Trim();
                txt.Tag = Convert.ToInt32(txt.Text);
            }
            catch
            {
                if (txt.Tag == null)
                {
                    txt.Text = "";
                }
                else
                {
                    txt.Text = txt.Tag.ToString();
                }
                txt.SelectionStart = txt.Text.Length;//txt.Text.Length 光标起始位置
            }
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TxtInt(sender as TextBox);
        }

        /// <summary>
        /// Rows come from PageChange.pre given the current page. The label then drops by one but
        /// never below 1, so page 3 shows as 2 and page 1 stays 1.
        /// </summary>
        private void Pre_Click(object sender, RoutedEventArgs e)
        {
            int pageindex = Convert.ToInt32(this.pageindex.Text);
            DataTable dataTable = PageChange.pre(pageindex, sqlcount, pagecount, listnum, selectweb, "");
            if (pageindex > 1)
            {
                pageindex--;
            }
            else
            {
                pageindex = 1;
            }
            load(dataTable, pageindex.ToString());
        }

        /// <summary>
        /// The label rises by one only while it is below pagecount, so with pagecount 5, page 5
        /// stays 5.
        /// </summary>
        private void Next_Click(object sender, RoutedEventArgs e)
        {
            int pageindex = Convert.ToInt32(this.pageindex.Text);
            DataTable dataTable = PageChange.next(pageindex, sqlcount, pagecount, listnum, selectweb, "");
            if (pageindex < pagecount)
            {
                pageindex++;
            }
            load(dataTable, pageindex.ToString());
        }

        /// <summary>
        /// An empty box does nothing. Numbers outside 1..pagecount are rejected with a message
        /// before any fetch. On success the box is cleared and the page is loaded.
        /// </summary>
        private void Goto_Click(object sender, RoutedEventArgs e)
        {
            if (WantTo.Text == "")
            {
                return;
            }
            else
            {
                int pageindex = Convert.ToInt32(WantTo.Text);
                if (pageindex < 1 || pageindex > pagecount)
                {
                    MessageBox.Show("请输入正确的页码", "提示", MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }
                else
                {
                    DataTable dataTable = PageChange.GetData(pageindex, sqlcount, pagecount, listnum, selectweb, "");
                    WantTo.Text = "";
                    load(dataTable, pageindex.ToString());
                }

            }

        }

        private void Start_Click(object sender, RoutedEventArgs e)
        {
            DataTable dataTable = PageChange.GetData(1, sqlcount, pagecount, listnum, selectweb, "");
            load(dataTable, "1");
        }

        /// <summary>
        /// Uses pagecount from the last count query; pages added since then become reachable only
        /// after Refresh_Click.
        /// </summary>
        private void End_Click(object sender, RoutedEventArgs e)
        {
            DataTable dataTable = PageChange.GetData(pagecount, sqlcount, pagecount, listnum, selectweb, "");
            load(dataTable, pagecount.ToString());
        }

        private void Repot_Tel(object sender, RoutedEventArgs e)
        {
            MenuItem mu = sender as MenuItem;
            MessageBox.Show("举报对象：示例网\n举报电话：0000-12345678", "提示", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void Repot_Email(object sender, RoutedEventArgs e)
        {
            MenuItem mu = sender as MenuItem;
            MessageBox.Show("举报对象：示例网\n举报邮箱：report@mail.example", "提示", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Recounts rows and pages first, then reloads the page now shown. The label text is reused
        /// unchanged, even if it now exceeds the new pagecount.
        /// </summary>
        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            int pageindex = Convert.ToInt32(this.pageindex.Text);
            sqlcount = PageChange.Getcount(selectweb, "");
            pagecount = PageChange.count(sqlcount, listnum);
            pagenum.Text = pagecount.ToString();
            DataTable dataTable = PageChange.GetData(pageindex, sqlcount, pagecount, listnum, selectweb, "");
            load(dataTable, this.pageindex.Text);
            MessageBox.Show("该页刷新完毕", "提示", MessageBoxButton.OK, MessageBoxImage.Information);
        }

    }
}
