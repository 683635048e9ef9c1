/*
 * A page that lists users with a bot-warning flag and a manual mark (rgjc), loaded a page at a
 * time through PageChange under the name in selectweb. Each load runs on a new background thread
 * that shows a loading overlay, sleeps, counts rows, fetches one DataTable and hands it to load on
 * the UI thread through Dispatcher.Invoke. load rebuilds the bound collection and writes the page
 * number into pageindex, and the later navigation handlers read the current page back from that
 * text. sqlcount and pagecount are shared by the threads and the handlers: Refresh and Next
 * recount them, while Pre, Goto, Start and End reuse the last values. Picking "正常" or "异常" in a
 * row's combo box saves the mark through IdentifyBotService and then refreshes the current page.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents.Serialization;
using System.Windows.Controls.Primitives;
using System.Data;
using System.Threading;
using System.Windows.Media.Animation;
using WELMETIA.Service.UserServiceImpl;
using WELMETIA.Service;

namespace WELMETIA.View
{
    /// <summary>
    /// identifyBots.xaml 的交互逻辑
    /// </summary>
    public partial class IdentifyBots : global::System.Windows.Controls.Page
    {
        private MainWindow parentWindow;
        /// <summary>
        /// MouseMove dragging, minimising and closing all act on this window, so it must be set
        /// before those handlers run.
        /// </summary>
        public MainWindow ParentWindow
        {
            set { this.parentWindow = value; }
            get { return this.parentWindow; }
        }
        /// <summary>
        /// Only the first load in loadlist reads this value. After that, the current page is taken
        /// from pageindex.Text.
        /// </summary>
        private int pagein = 1;//页码索引
        private int sqlcount;//数据库总数量
        private int pagecount;//页数量
        /// <summary>
        /// The number of rows per page, passed to both PageChange.count and the data queries.
        /// </summary>
        private int listnum = 13;//默认每页显示的条目数量
        /// <summary>
        /// Passed as the first argument to every PageChange call to pick which listing is counted
        /// and paged.
        /// </summary>
        private string selectweb = "IdentifyBots";

        //条件查询语句
        private string conditioninfo = "";

        /// <summary>
        /// The same collection instance is cleared and refilled on each load and bound to the grid
        /// as its ItemsSource.
        /// </summary>
        ObservableCollection<identifybotlist> identifybotlist = new ObservableCollection<identifybotlist>();


        /// <summary>
        /// When false, the next combo-box change triggers a Refresh, which sets it back to true.
        /// Every navigation handler also sets it to true.
        /// </summary>
        bool flag = false;
        public IdentifyBots()
        {
            InitializeComponent();
            // The first page starts loading on its own thread during construction, so the
            // constructor returns before any data arrives.
            loadlist();
        }

        //加载列表
        public delegate void loaddt(DataTable dt, string pagein);
        private void loadlist()
        {
            // Each step that touches a control goes through that control's Dispatcher, because WPF
            // controls may only be used on the thread that created them.
            Thread th = new Thread(delegate () {
                // The thread waits a full second before the loading overlay appears.
                Thread.Sleep(1000);
                loadimg.Dispatcher.Invoke(new Action(Loadgif));
                // This first count passes an empty condition directly instead of conditioninfo.
                sqlcount = PageChange.Getcount(selectweb, "");
                pagecount = PageChange.count(sqlcount, listnum);
                pagenum.Dispatcher.Invoke(new loadcounts(loadcount),pagecount);
                DataTable dt = PageChange.GetData(pagein, sqlcount, pagecount, listnum, selectweb, "");
                test.Dispatcher.Invoke(new loaddt(load), dt, pagein.ToString());
                loadimg.Dispatcher.Invoke(new Action(noLoadgif));
            });
            th.Start();
        }

        /// <summary>
        /// Lets the worker threads pass the new page count to loadcount on the UI thread.
        /// </summary>
        delegate void loadcounts(int pagecount);

        private void loadcount(int pagecount) {
            pagenum.Text = pagecount.ToString();
        }

        /// <summary>
        /// Runs on the UI thread. It turns each row into one identifybotlist entry with icon names,
        /// a status flag and the raw mark, then shows page as the current page number.
        /// </summary>
        private void load(DataTable dt, string page)
        {
            identifybotlist.Clear();
            // The array is reused for every row, and the switch below sets both slots each time,
            // so no row keeps the previous row's icons.
            string[] src = new string[2] { "", "" };
            foreach (DataRow r in dt.Rows)
            {
                // A Warnning of "1" selects the "isBot" icon and a second icon suffix of "1", and
                // any other value, including empty, selects "l0" and "l".
                switch (r["Warnning"].ToString())
                {
                    case "1":
                        src[0] = "isBot"; src[1] = r["Warnning"].ToString();
                        break;
                    default:
                        src[0] = "l0"; src[1] = "l";
                        break;
                }
                string rgjc = "";
                string War = "";
                string bool_IconFlag = "";
                string _userId = "-1";
                // 3种情况对应正常（已手动设置
                // 3种对应异常。
                // War | rgjc
                //     |  0     O     √
                //  0  |
                //  0  |  1     X     ×
                //-------------------
                //  1  |
                //  1  |  0     X     ×
                //     |  1     √     O
                try
                {
                    // If the row has no UserId column, the indexer throws and _userId becomes
                    // "-2".
                    _userId = r["UserId"].ToString();
                }
                catch (Exception t)
                {
                    _userId = "-2";
                }


                rgjc = r["rgjc"].ToString();
                War = r["Warnning"].ToString();
                bool_IconFlag = "false";//1为异常
                string bool_IconFlagStr = "false";//1为异常
                // The chain treats an empty value as "0" and gives "true" when Warnning and rgjc
                // then match. For example, Warnning "1" with rgjc "" compares "1" with "0" and
                // gives "false", while "1" with "1" gives "true". Any other value, such as "2",
                // leaves "false".
                if (War == "" && rgjc == "")
                {
                    bool_IconFlagStr = "true";
                }
                else
                if (War == "" && rgjc == "0")
                {
                    bool_IconFlagStr = "true";
                }
                else
                if (War == "" && rgjc == "1")
                {
                    bool_IconFlagStr = "false";
                }
                else
                if (War == "0" && rgjc == "")
                {
                    bool_IconFlagStr = "true";
                }
                else
                if (War == "1" && rgjc == "")
                {
                    bool_IconFlagStr = "false";
                }
                else
                if (War == "0" && rgjc == "0")
                {
                    bool_IconFlagStr = "true";
                }
                else
                if (War == "1" && rgjc == "0")
                {
                    bool_IconFlagStr = "false";
                }
                else
                if (War == "0" && rgjc == "1")
                {
                    bool_IconFlagStr = "false";
                }
                else
                if (War == "1" && rgjc == "1")
                {
                    bool_IconFlagStr = "true";
                }
                bool_IconFlag = bool_IconFlagStr;

                // The raw rgjc value and the flag are passed as strings, and the two image
                // addresses are built from src.
                identifybotlist.Add(new identifybotlist(r["UserName"].ToString(), r["UserId"].ToString(), r["Email"].ToString(), r["RegPhone"].ToString(), r["registerTime"].ToString(), r["rgjc"].ToString(), "http://www.vendor-site.example/WELMETIA/Images/" + src[0] + ".png", "http://www.vendor-site.example/WELMETIA/Images/l" + src[1] + ".png", bool_IconFlag));
            }

            this.test.ItemsSource = identifybotlist;
            // pageindex.Text is where the current page is kept. Refresh, Pre and Next parse it as
            // their starting index.
            pageindex.Text = page;
        }

        #region 加载动画
        private void Loadgif()
        {
            backimg.Visibility = Visibility.Visible;
            loadimg.Visibility = Visibility.Visible;
        }

        private void noLoadgif()
        {
            backimg.Visibility = Visibility.Collapsed;
            loadimg.Visibility = Visibility.Collapsed;
        }
        #endregion

        //刷新检举结果
        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        #region 点击更新标注结果
        private void comboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // For each newly selected item, "正常" maps to "0" and "异常" maps to "1". Any other
            // content leaves res at "-1", and the save is then skipped even if the user confirms.
            if (e.RemovedItems.Count > 0)//判断是否为更新操作，只有更新操作才记录索引
            {
                string rgjc = "";//记录选中内容
                string res = "-1";//记录待更新值
                int upres = -1;//记录是否成功
                foreach (ComboBoxItem add in e.AddedItems)//更新被选中的项
                {
                    rgjc = add.Content.ToString();
                    if (rgjc != "")
                    {
                        if (rgjc == "正常")
                        {
                            res = "0";
                        }
                        else if (rgjc == "异常")
                        {
                            res = "1";
                        }
                    }
                    string userid = "-1";
                    // The combo-box item's Tag carries the user id of its row.
                    userid = add.Tag.ToString();
                    MessageBoxResult mbr = MessageBox.Show("确认要更新标注吗？", "更新提示", MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (mbr == MessageBoxResult.Yes) {
                        if (res != "-1" && userid != "-1")
                        {
                            identifybotlist i = new identifybotlist();
                            i.UserId = userid;
                            i.rgjc = res;
                            IdentifyBotService iS = new IdentifyBotServiceImpl();
                            upres = iS.Update_Sky_rgjc(i);
                            flag = false;
                        }
                    }
                    else
                    {
                        // A No reloads the page too, so the combo box shows the stored mark again.
                        flag = false;
                    }
                }

                if (!flag) {
                    // This handler already runs on the UI thread, so Invoke calls Refresh right
                    // away. Refresh then starts its own worker thread.
                    test.Dispatcher.Invoke(new noload_dg(Refresh));
                    flag = true;
                }
            }


        }

        #endregion

        #region 前端静态数据更新
        //检举结果
        private void Refresh()
        {
            // The page number is read on the UI thread before the worker starts, because the
            // worker must not read the text box.
            int index = Convert.ToInt32(pageindex.Text);
            Thread th = new Thread(delegate () {
                loadimg.Dispatcher.Invoke(new Action(Loadgif));
                Thread.Sleep(800);
                // Recounts first, so rows added or removed since the last count are shown.
                sqlcount = PageChange.Getcount(selectweb, conditioninfo);
                pagecount = PageChange.count(sqlcount, listnum);
                // The page count label is updated before the page data, so a shrinking result
                // still shows its new last page.
                pagenum.Dispatcher.Invoke(new loadcounts(loadcount), pagecount);
                DataTable dt = PageChange.GetData(index, sqlcount, pagecount, listnum, selectweb, conditioninfo);
                int count = dt.Rows.Count;
                test.Dispatcher.Invoke(new loaddt(load), dt, index.ToString());
                //加载动画
                loadimg.Dispatcher.Invoke(new Action(noLoadgif));
            });
            th.Start();
        }
        #endregion

        #region 返回上一级页面
        private void Back_Click(object sender, RoutedEventArgs e)
        {
            Storyboard storyboard = new Storyboard();//创建动画

            DoubleAnimation animation = new DoubleAnimation();

            // The page's Height goes from 850 to 0. The second Duration replaces the first, so the
            // animation runs for one second.
            animation.From = 850;//起始坐标 

            animation.To = 0;//结束坐标 

            animation.Duration = new Duration(TimeSpan.FromSeconds(0.15));//间隔时间 

            animation.Duration = new Duration(TimeSpan.FromSeconds(1));//间隔时间           

            Storyboard.SetTarget(animation, this);
            Storyboard.SetTargetProperty(animation, new PropertyPath("Height"));
            storyboard.Children.Add(animation);
            storyboard.Begin();
            // Delay keeps the UI responsive for 180 ms, which is only part of the animation. After
            // that, the frame's content is replaced with an empty string, and that removes this
            // page.
            Delay(180);
            this.NavigationService.Content = "";
        }
        #endregion

        #region 界面滚动
        private void MainGrid_MouseMove(object sender, MouseEventArgs e)//界面滚动
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.ParentWindow.DragMove();
            }
        }
        #endregion

        #region 关闭
        private void Close(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("是否关闭雒盾社交网络安全卫士？", "提示", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
            {
                // The setting is saved before Shutdown so that it is written to disk before the
                // process ends.
                Properties.Settings.Default.settingcontrol = true;
                Properties.Settings.Default.Save();
                Application.Current.Shutdown();
            }
        }
        #endregion

        #region 最小化


        private void Little(object sender, RoutedEventArgs e)
        {
            this.ParentWindow.WindowState = System.Windows.WindowState.Minimized;
        }

        #endregion

        #region 延迟操作
        /// <summary>
        /// Busy-waits for mm milliseconds, measured from a start time taken once, and calls
        /// DispatcherHelper.DoEvents on each pass so pending UI work still runs. It blocks its
        /// caller until the time is up.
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


        #endregion

        #region 跳转页面
        //判断用户输入的是否为整数
        private void TextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            TxtInt(sender as TextBox);
        }

        /// <summary>
        /// Tag holds the last text that parsed as an integer. For example, typing "12" stores 12;
        /// changing it to "12a" makes Convert throw, the text goes back to "12", and the caret
        /// moves to the end. Empty text resets Tag to "", so the next bad entry clears the box.
        /// </summary>
        private void TxtInt(TextBox txt)
        {
            if (txt == null || String.IsNullOrEmpty(txt.Text))
            {
                txt.Tag = "";
                return;
            }

            try
            {
                // Trimming rewrites Text, which raises TextChanged again, but the second pass
                // finds the same trimmed integer and stops.
                txt.Text = txt.Text.Trim();
                txt.Tag = Convert.ToInt32(txt.Text); //确认是数字，就赋值给Tag属性作为备用
            }
            catch
            {
                if (txt.Tag == null)
                {
                    txt.Text = "";//不是数字，且Tag中没有备用数，就清空文本框
                }
                else
                {
                    txt.Text = txt.Tag.ToString();//不是数字,就从Tag中取出上一次的备用数
                }

                txt.SelectionStart = txt.Text.Length;  //光标置到文本最后

            }
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TxtInt(sender as TextBox);
        }
        #endregion

        #region 上一页
        private void Pre_Click(object sender, RoutedEventArgs e)
        {
            int index = Convert.ToInt32(pageindex.Text);
            Thread th = new Thread(delegate () {
                loadimg.Dispatcher.Invoke(new Action(Loadgif));
                Thread.Sleep(800);
                // PageChange.pre gets the current index and the last known counts. The shown
                // number drops by one, but never below 1.
                DataTable dt = PageChange.pre(index, sqlcount, pagecount, listnum, selectweb, conditioninfo);
                if (index > 1)
                {
                    index--;
                }
                else
                {
                    index = 1;
                }
                test.Dispatcher.Invoke(new loaddt(load), dt, index.ToString());
                loadimg.Dispatcher.Invoke(new Action(noLoadgif));
            });
            th.Start();
            // This is set on the UI thread as soon as the worker starts, not when the page has
            // loaded.
            flag = true;
        }
        #endregion

        #region 下一页
        private void Next_Click(object sender, RoutedEventArgs e)
        {
            int index = Convert.ToInt32(pageindex.Text);
            Thread th = new Thread(delegate () {
                loadimg.Dispatcher.Invoke(new Action(Loadgif));
                Thread.Sleep(800);
                // Next recounts before moving, so pagecount limits the displayed index to the
                // current last page. For example, on page 3 of 3 the index stays at 3.
                sqlcount = PageChange.Getcount(selectweb, conditioninfo);
                pagecount = PageChange.count(sqlcount, listnum);
                pagenum.Dispatcher.Invoke(new loadcounts(loadcount), pagecount);
                DataTable dt = PageChange.next(index, sqlcount, pagecount, listnum, selectweb, conditioninfo);
                if (index < pagecount)
                {
                    index++;
                }
                test.Dispatcher.Invoke(new loaddt(load), dt, index.ToString());
                loadimg.Dispatcher.Invoke(new Action(noLoadgif));
            });
            th.Start();
            flag = true;
        }
        #endregion

        #region 跳转指定页面
        private void Goto_Click(object sender, RoutedEventArgs e)
        {
            if (WantTo.Text == "")
            {
                return;
            }
            int index = Convert.ToInt32(WantTo.Text);
            // The check uses the pagecount from the last count, and a number outside 1..pagecount
            // shows a prompt instead of loading.
            if (index < 1 || index > pagecount)
            {
                MessageBox.Show("请输入正确的页码", "提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            Thread th = new Thread(delegate () {
                loadimg.Dispatcher.Invoke(new Action(Loadgif));
                Thread.Sleep(800);
                DataTable dt = PageChange.GetData(index, sqlcount, pagecount, listnum, selectweb, conditioninfo);
                test.Dispatcher.Invoke(new loaddt(load), dt, index.ToString());
                loadimg.Dispatcher.Invoke(new Action(noLoadgif));
            });
            th.Start();
            // The jump box is cleared right after the worker starts, while the load is still
            // running.
            WantTo.Text = "";
            flag = true;
        }
        #endregion

        #region 首页
        private void Start_Click(object sender, RoutedEventArgs e)
        {
            Thread th = new Thread(delegate () {
                loadimg.Dispatcher.Invoke(new Action(Loadgif));
                Thread.Sleep(800);
                // Loads page 1 with the counts from the last query and shows "1" as the current
                // page.
                DataTable dt = PageChange.GetData(1, sqlcount, pagecount, listnum, selectweb, conditioninfo);
                test.Dispatcher.Invoke(new loaddt(load), dt, "1");
                loadimg.Dispatcher.Invoke(new Action(noLoadgif));
            });
            th.Start();
            flag = true;
        }
        #endregion
        #region 尾页
        private void End_Click(object sender, RoutedEventArgs e)
        {
            Thread th = new Thread(delegate () {
                loadimg.Dispatcher.Invoke(new Action(Loadgif));
                Thread.Sleep(800);
                // pagecount is passed as the page to load, so this shows the last page known from
                // the last count.
                DataTable dt = PageChange.GetData(pagecount, sqlcount, pagecount, listnum, selectweb, conditioninfo);
                test.Dispatcher.Invoke(new loaddt(load), dt, pagecount.ToString());
                loadimg.Dispatcher.Invoke(new Action(noLoadgif));
            });
            th.Start();
            flag = true;
        }
        #endregion

        #region 举报
        /// <summary>
        /// Shows fixed reporting contact details in a message box and changes no state.
        /// </summary>
        private void Repot_Tel(object sender, RoutedEventArgs e)
        {
            MenuItem m = sender as MenuItem;
            MessageBox.Show("举报对象：示例网\n举报电话：0000-00000000", "提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        private void Repot_Email(object sender, RoutedEventArgs e)
        {
            MenuItem m = sender as MenuItem;
            MessageBox.Show("举报对象：示例网\n举报邮箱：report@vendor-site.example", "提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }
        #endregion

        #region 刷新数据
        /// <summary>
        /// A parameterless delegate that comboBox_SelectionChanged uses to call Refresh through the
        /// dispatcher.
        /// </summary>
        private delegate void noload_dg();
        #endregion
    }
}
