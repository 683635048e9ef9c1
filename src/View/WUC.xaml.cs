/*
 * Shows one page of user rows at a time from the data set PageChange selects with the key "WUC",
 * at 13 rows per page. loadlist runs from the constructor and fills sqlcount and pagecount, which
 * every paging handler needs. Each handler gets a DataTable from PageChange, and load rebuilds the
 * bound collection and sets the page label. The handlers read the current page back from
 * pageindex.Text, so that label is the only record of the page. The page also handles window
 * dragging, minimising, closing the app, and a slide-out animation before navigating away.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace WELMETIA.View
{
    /// <summary>
    /// WUC.xaml 的交互逻辑
    /// </summary>
    public partial class WUC : Page
    {
        MainWindow parentWindow;

        /// <summary>
        /// 父窗体
        /// </summary>
        public MainWindow ParentWindow
        {
            get { return parentWindow; }
            set { parentWindow = value; }
        }

        /// <summary>
        /// 1-based page number used for the first load only; later pages are tracked through
        /// pageindex.Text.
        /// </summary>
        int pagein = 1;//初始参数 默认在第一页
        /// <summary>
        /// sqlcount is the total row count and pagecount the page count derived from it and
        /// listnum; both are set in loadlist and recomputed in Refresh_Click.
        /// </summary>
        int sqlcount;
        int pagecount;
        int listnum = 13;
        string selectweb = "WUC";

        //创建一个可观察集合
        ObservableCollection<warninglist> warninglist = new ObservableCollection<warninglist>();

        public WUC()
        {
            InitializeComponent();
            loadlist();
        }

        private void loadlist()
        {
            sqlcount = PageChange.Getcount(selectweb, "");
            pagecount = PageChange.count(sqlcount, listnum);
            pagenum.Text = pagecount.ToString();
            DataTable newda = PageChange.GetData(pagein, sqlcount, pagecount, listnum, selectweb,"");
            load(newda, pagein.ToString());
        }

        private void load(DataTable dt, string page)
        {
            // Clearing and refilling the same collection replaces the old rows instead of adding
            // to them.
            warninglist.Clear();

            foreach (DataRow dr in dt.Rows)
            {
                // A blank or whitespace predict_score is shown as "---".
                string predict_score = "---";
                if (!string.IsNullOrWhiteSpace(dr["predict_score"].ToString()))
                {
                    predict_score = dr["predict_score"].ToString();
                }
                // The picture path is built by inserting predict_result into a fixed file name
                // pattern.
                warninglist.Add(new warninglist(dr["UserName"].ToString(), predict_score, dr["UserId"].ToString(), "http://www.alsatia.example/WELMETIA/Images/w" + dr["predict_result"].ToString() + ".png", dr["Email"].ToString(), dr["RegPhone"].ToString(), dr["registerTime"].ToString()));
            }

            test.ItemsSource = warninglist;
            pageindex.Text = page;
        }

        //返回首页
        private void Back_Click(object sender, RoutedEventArgs e)
        {
            Storyboard dlxs1 = new Storyboard();
            DoubleAnimation bg = new DoubleAnimation();

            // Height shrinks from 850 to 0 in 0.15 s.
            bg.From = 850;
            bg.To = 0;
            bg.Duration = new Duration(TimeSpan.FromSeconds(0.15));

            Storyboard.SetTarget(bg, this);
            Storyboard.SetTargetProperty(bg, new PropertyPath("Height"));
            dlxs1.Children.Add(bg);
            dlxs1.Begin();
            // 180 ms is longer than the 150 ms animation, so the page has finished shrinking
            // before its content is cleared.
            Delay(180);  //延迟时间
            NavigationService.Content = "";
        }

        //窗体移动
        private void MainGrid_MouseMove(object sender, MouseEventArgs e)
        {
            if (Mouse.LeftButton == MouseButtonState.Pressed)
                parentWindow.DragMove();
        }

        //关闭
        private void Close(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("是否关闭雒盾社交网络安全卫士？", "提示", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
            {
                // settingcontrol is saved as true before shutdown, so the value persists for the
                // next run.
                WELMETIA.Properties.Settings.Default.settingcontrol = true;
                WELMETIA.Properties.Settings.Default.Save();
                App.Current.Shutdown();                     //退出程序！
            }
        }

        //最小化
        private void Little(object sender, RoutedEventArgs e)
        {
            parentWindow.WindowState = WindowState.Minimized;
        }

        //延迟执行方法
        public static void Delay(int mm)//程序延迟执行（用来等待动画执行完毕）
        {
            DateTime current = DateTime.Now;
            // Spins until mm milliseconds have passed and calls DispatcherHelper.DoEvents on each
            // pass instead of blocking in a sleep.
            while (current.AddMilliseconds(mm) > DateTime.Now)
            {
                DispatcherHelper.DoEvents();
            }
            return;
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            TxtInt(sender as TextBox);  
        }

        private void TxtInt(TextBox txt)
        {
            // An empty box resets Tag to "", so a later invalid entry clears the text instead of
            // restoring an older number.
            if (txt == null || string.IsNullOrEmpty(txt.Text))
            {
                txt.Tag = "";
            }
            else
            {
                try
                {
                    txt.Text = txt.Text.Trim();
                    // Tag keeps the last text that parsed as an int, for example 12 after typing
                    // "12".
                    txt.Tag = Convert.ToInt32(txt.Text);
                }
                catch
                {
                    // On a failed parse, such as "12a", the text reverts to the last good value
                    // from Tag ("12"), and the caret moves to the end so typing can continue.
                    if (txt.Tag == null)
                    {
                        txt.Text = "";
                    }
                    else
                    {
                        txt.Text = txt.Tag.ToString();
                    }
                    txt.SelectionStart = txt.Text.Length;
                }
            }
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TxtInt(sender as TextBox);
        }

        //上一页
        private void Pre_Click(object sender, RoutedEventArgs e)
        {
            var num = Convert.ToInt32(pageindex.Text);
            // PageChange.pre gets the current page number; the label is then set one lower, but
            // never below 1, so from page 3 it shows 2 and page 1 stays 1.
            DataTable newda = PageChange.pre(num, sqlcount, pagecount, listnum, selectweb,"");
            if (num > 1)
            {
                num = num - 1;
            }
            else
            {
                num = 1;
            }
            load(newda, num.ToString());
        }

        //下一页
        private void Next_Click(object sender, RoutedEventArgs e)
        {
            var num = Convert.ToInt32(pageindex.Text);
            DataTable newda = PageChange.next(num, sqlcount, pagecount, listnum, selectweb, "");
            // The label only moves forward while below pagecount, so on page 5 of 5 it stays 5.
            if (num < pagecount)
            {
                num = num + 1;
            }
            load(newda, num.ToString());
        }

        //跳转
        private void Goto_Click(object sender, RoutedEventArgs e)
        {
            if (WantTo.Text == "")
            {
                return;
            }
            else
            {
                var num = Convert.ToInt32(WantTo.Text);
                // Pages outside 1..pagecount are rejected with a message before any data is
                // fetched.
                if (num < 1 || num > pagecount)
                {
                    MessageBox.Show("请输入正确的页码", "提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                else
                {
                    DataTable newda = PageChange.GetData(num, sqlcount, pagecount, listnum, selectweb, "");
                    // The jump box is emptied only after a valid page has been fetched.
                    WantTo.Text = "";
                    load(newda, num.ToString());
                }
            }

        }

        //首页
        private void Start_Click(object sender, RoutedEventArgs e)
        {
            DataTable newda = PageChange.GetData(1, sqlcount, pagecount, listnum, selectweb, "");
            load(newda, 1.ToString());
        }

        //末页
        private void End_Click(object sender, RoutedEventArgs e)
        {
            // pagecount is passed as the page to fetch, so this shows the final page; its label
            // comes from the same value.
            DataTable newda = PageChange.GetData(pagecount, sqlcount, pagecount, listnum, selectweb, "");
            load(newda, pagecount.ToString());
        }


        //举报电话
        private void Repot_Tel(object sender, RoutedEventArgs e)
        {
            var config = sender as MenuItem;
            MessageBox.Show("举报对象：valrerix\n举报电话：0000-00000000", "提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        //举报邮箱
        private void Repot_Email(object sender, RoutedEventArgs e)
        {
            var config = sender as MenuItem;
            MessageBox.Show("举报对象：valrerix\n举报邮箱：report@alsatia.example", "提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        //刷新
        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            var num = Convert.ToInt32(pageindex.Text);
            // Totals are recomputed before fetching so that rows added or removed since the last
            // load change the page count.
            sqlcount = PageChange.Getcount(selectweb, "");
            pagecount = PageChange.count(sqlcount, listnum);
            pagenum.Text = pagecount.ToString();
            DataTable newda = PageChange.GetData(num, sqlcount, pagecount, listnum, selectweb, "");
            // The label is set again from pageindex.Text, so the current page number stays the
            // same after a refresh.
            load(newda, pageindex.Text);
            MessageBox.Show("该页刷新完毕","提示",MessageBoxButton.OK,MessageBoxImage.Asterisk);
        }
    }
}
