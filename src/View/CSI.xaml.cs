/*
 * Shows a paged list of records for the source chosen in the select box, and lets the user search,
 * page, relabel rows, open links, show report contacts and start a background check. Each load
 * runs on a new thread: it shows the overlay, asks PageChange for the row count, the page count
 * and a DataTable, then calls back through Dispatcher.Invoke into load. load turns the rows into
 * listInfo items in senList, which test displays, and queues some rows' video names. The fields
 * sqlcount, pagecount, selectweb and conditioninfo are shared by all the paging handlers, so
 * loadlist or Search_Click must set them first. A named mutex "w" lets Back_Click see whether a
 * check started by GO_Click is still running.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WELMETIA.Properties;
using WELMETIA.Service;
using WELMETIA.Service.UserServiceImpl;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Navigation;

namespace WELMETIA.View
{
    /// <summary>
    /// CSI.xaml 的交互逻辑
    /// </summary>
    public partial class CSI : Page
    {
        /// <summary>
        /// Total number of matching rows for the current source and keyword. It is written on
        /// worker threads and read by every paging handler.
        /// </summary>
        int sqlcount;//当前表单的行数，为一次请求SQL时返回的数值
        /// <summary>
        /// Computed by PageChange.count from sqlcount and listnum. Goto_Click rejects pages outside
        /// 1..pagecount, and End_Click loads exactly this page.
        /// </summary>
        int pagecount;//页数
        /// <summary>
        /// The selected item's display text. load and comboBox_SelectionChanged compare it with
        /// literal source names, so renaming a combo item changes which branch runs.
        /// </summary>
        string selectweb;//当前SQL要查询的表名
        private MainWindow parentWindow;
        public MainWindow ParentWindow
        {
            get { return parentWindow; }
            set { parentWindow = value; }
        }
        /// <summary>
        /// Only Search_Click and select_SelectionChanged set this (always to 1), and only loadlist
        /// reads it. The other paging handlers read the current page back from pageindex.Text
        /// instead.
        /// </summary>
        private int pagein = 1;//当前页码，用于多方法跳转读取页码
        /// <summary>
        /// Page size. It is passed to every PageChange call and is also posted as "count" in
        /// mydata.
        /// </summary>
        private int listnum = 13;//每页的信息量
        /// <summary>
        /// Holds the keys "key", "count" and "page". The check thread posts it; radio_checked and
        /// loadlist change "key", and Newthread changes "page".
        /// </summary>
        private Dictionary<string, string> mydata;//用于post
        /// <summary>
        /// select_SelectionChanged calls loadlist only once this is true. A selection event raised
        /// before the constructor finishes therefore starts no load.
        /// </summary>
        private bool loaded = false;//是否初始化页面

        public delegate void loadgif();

        /// <summary>
        /// The keyword passed to every PageChange query. loadlist clears it, and only Search_Click
        /// sets it from the condition box.
        /// </summary>
        private string conditioninfo = "";//查询的关键词信息
        /// <summary>
        /// The same collection instance is cleared and refilled by load on the UI thread, and each
        /// time it is assigned again as test.ItemsSource.
        /// </summary>
        private ObservableCollection<listInfo> senList = new ObservableCollection<listInfo>();//listview显示的数据集合
        /// <summary>
        /// Paging handlers set this to true. comboBox_SelectionChanged sets it to false for a
        /// processed row, refreshes, and sets it back to true. Because it starts false, the first
        /// label change refreshes the list even if no label was recognized.
        /// </summary>
        private bool flag = false;
        /// <summary>
        /// The order matters. mydata reads pageindex, so it must come after InitializeComponent. w
        /// must exist before Back_Click or GO_Click reads it. loaded is set before loadlist so that
        /// later selection changes reload the list.
        /// </summary>
        public CSI()
        {
            InitializeComponent();
            mydata = new Dictionary<string, string>();
            mydata.Add("key", "all");
            mydata.Add("count", listnum.ToString());
            mydata.Add("page", pageindex.Text);
            // Builds the check thread but does not start it. Back_Click reads w.ThreadState, so w
            // must not be null.
            w = Newthread();//检测线程初始化
            loaded = true;
            loadlist();

        }
        #region 用于加载数据库
        /// <summary>
        /// Adapts the check controls to the selected source, resets the keyword and the check
        /// scope, then loads page pagein with a fresh count on a worker thread.
        /// </summary>
        private void loadlist()//加载表单数据
        {
            // Both casts assume the selected item is a ComboBoxItem and that its Tag is not null.
            selectweb = ((ComboBoxItem)select.SelectedItem).Content.ToString();
            string data = ((ComboBoxItem)select.SelectedItem).Tag.ToString();
            // Tag "all" hides the check-type choice but keeps GO. An empty Tag hides GO and the
            // loading image and widens the condition box to 330. Any other tag shows both and
            // narrows the box to 130.
            switch (data)    //根据所选表格设置检测相关控件的显示
            {
                case "all":
                    checktype.Visibility = Visibility.Hidden;
                    GO.Visibility = Visibility.Visible;
                    all.IsChecked = true;
                    conditiontitle.Margin = new Thickness(44, 0, 0, 0);
                    condition.Width = 210;
                    break;
                case "":
                    checktype.Visibility = Visibility.Hidden;
                    all.IsChecked = true;
                    loading.Visibility = Visibility.Hidden;
                    GO.Visibility = Visibility.Hidden;
                    conditiontitle.Margin = new Thickness(44, 0, 0, 0);
                    condition.Width = 330;
                    break;
                default:
                    checktype.Visibility = Visibility.Visible;
                    all.IsChecked = true;
                    loading.Visibility = Visibility.Visible;
                    GO.Visibility = Visibility.Visible;
                    conditiontitle.Margin = new Thickness(20, 0, 0, 0);
                    condition.Width = 130;
                    break;
            }
            // A new source starts unfiltered, with the check scope set back to "all", matching the
            // all radio button checked above.
            condition.Text = "";
            conditioninfo = "";
            mydata["key"] = "all";//用于post发送检测的范围
            // The PageChange calls run off the UI thread. Each Dispatcher.Invoke is synchronous,
            // so the overlay is visible before the query and is hidden only after load has bound
            // the table.
            new Thread((s) =>
            {
                loadimg.Dispatcher.Invoke(new Action(Loadgif));
                sqlcount = PageChange.Getcount(selectweb, "");//得到查询到的总数据
                pagecount = PageChange.count(sqlcount, listnum);//得到页数
                pagenum.Dispatcher.Invoke(new loadcounts(loadcount), pagecount);
                // Uses pagein, which select_SelectionChanged sets to 1 before calling loadlist, so
                // a source change always opens on its first page.
                DataTable dt = PageChange.GetData(pagein, sqlcount, pagecount, listnum, selectweb, "");
                test.Dispatcher.Invoke(new loaddt(load), dt, pagein.ToString());
                loadimg.Dispatcher.Invoke(new Action(noLoadgif));
            }).Start();
        }
        /// <summary>
        /// Target of the loadcounts delegate. Worker threads invoke it so that pagenum is written
        /// on the UI thread.
        /// </summary>
        private void loadcount(int pagecount)
        {
            pagenum.Text = pagecount.ToString();
        }
        public delegate void loaddt(DataTable dt, string pagein);
        /// <summary>
        /// Rebuilds senList from the rows. It also rebuilds the two wjc lists, so the video queue
        /// that Newthread copies always matches the last page loaded. page is only shown in
        /// pageindex.
        /// </summary>
        private void load(DataTable dt, string page)//加载listview
        {
            string Conclusion_Classification = "";

            senList.Clear();//清空原有listview内容
            wjcMusIdList.Clear();//用于判断Url链接按钮是否是收科网的竖屏视频
            wjcVideoNameList.Clear();//用于判断Url链接按钮是否是收科网的竖屏视频
            // Reused across rows; both slots are overwritten on every pass of the loop.
            string[] iig = new string[2];

            int count = dt.Rows.Count;//数据行数
            foreach (DataRow ie in dt.Rows)//根据sql返回的DataRow循环加入listview
            {
                //不同表查询到的数据命名的变量可能会不一样，所以分开写
                switch (ie["check_flag"].ToString().Length.ToString())//表中check_flag列可能有两个字段，在此拆分
                {
                    // The switch is on the length of check_flag. For example, "3" gives {"0","3"}
                    // and "13" gives {"1","3"}. An empty value, or one of three or more
                    // characters, gives {"l","l"}. iig[1] is the automatic result used below.
                    case "1":
                        iig[0] = "0";//因为该列只有一个字段，所以需要一个0做标记
                        iig[1] = ie["check_flag"].ToString();
                        break;
                    case "2":
                        iig[0] = ie["check_flag"].ToString().Substring(0, 1);
                        iig[1] = ie["check_flag"].ToString().Substring(1, 1);
                        break;
                    default:
                        iig[0] = "l";
                        iig[1] = "l";
                        break;
                }
                // An empty (DBNull) release_time is shown empty; any other value must convert to a
                // DateTime.
                string release_time = ie["release_time"] is DBNull ? "" : Convert.ToDateTime(ie["release_time"]).ToString("yyyy-MM-dd HH:mm:ss");//这是将真正的时间转换为想要显示的时间
                // Carriage returns and line feeds are removed so that the text shows as one
                // unbroken run in its row.
                string content_check = ie["content_check"].ToString().Replace("\r", "").Replace("\n", "");//去除换行符
                string rgjc_second_answer = "";        //复检结果
                string check_flag = "";                //是否使用人工结果（false表示不使用人工结果）
                string Repot_Image_Flag = "";         //视频检测结果标志
                string Info_List_Origin = "";
                string Repot_String = "";             //视频检测结果
                // "Hand" marks rows from this one source. Image_MouseDown opens the key-frame
                // window only for rows tagged "Hand". It is reset to "No" below when the source
                // has no video result.
                if (ie["release_source"].ToString() == "晒科网")
                {
                    Info_List_Origin = "Hand";
                }
                else
                {
                    Info_List_Origin = "No";
                }
                // The id is the last 5 characters of original_link, or the 5 before a trailing
                // '&'. For example, "...=12345" and "...=12345&" both give "12345". The link must
                // have at least 5 characters, or 6 when it ends with '&'.
                if (ie["release_source"].ToString() == "晒科网")
                {
                    string binge = "";
                    string musId = ie["original_link"].ToString();
                    binge = musId.Substring(musId.Length - 1, 1);
                    string die = "";
                    if (binge != "&")
                    {
                        die = musId.Substring(musId.Length - 5, 5);
                    }
                    else
                    {
                        die = musId.Substring(musId.Length - 6, 5);
                    }
                    //查询对应Id的竖视频检测结果
                    CSIService vs = new CSIServiceImpl();
                    // "" sets the flag to "l" and turns off "Hand". "00" to "03" set the flag to
                    // "0" to "3". Any other string leaves it "", so the image name becomes just
                    // "l.png".
                    Repot_String = vs.getVideoCheck(die);
                    if (Repot_String == "")
                    {
                        Repot_Image_Flag = "l";
                        Info_List_Origin = "No";
                    }
                    else if (Repot_String == "00")
                    {
                        Repot_Image_Flag = "0";
                    }
                    else if (Repot_String == "01")
                    {
                        Repot_Image_Flag = "1";
                    }
                    else if (Repot_String == "02")
                    {
                        Repot_Image_Flag = "2";
                    }
                    else if (Repot_String == "03")
                    {
                        Repot_Image_Flag = "3";
                    }
                }
                else
                {
                    // Every other source gets "n", so its video image name is "ln.png".
                    Repot_Image_Flag = "n";
                }
                string Conclusion_Show = "";
                Conclusion_Show = iig[1];
                // && binds tighter than ||. For this source only, a row qualifies when the text
                // result is "0" with no video result, or the text result is "l" with video "0" or
                // none. Such a row shows "l" for both and is queued for a video check.
                if ((Conclusion_Show == "0" && Repot_Image_Flag == "l" || Conclusion_Show == "l" && Repot_Image_Flag == "0" || Conclusion_Show == "l" && Repot_Image_Flag == "l") && ie["release_source"].ToString() == "晒科网")
                {
                    Conclusion_Show = "l";
                    Repot_Image_Flag = "l";
                    string binge = "";
                    string original_link = "";
                    original_link = ie["original_link"].ToString();
                    binge = original_link.Substring(original_link.Length - 1, 1);
                    string die = "";
                    if (binge != "&")
                    {
                        die = original_link.Substring(original_link.Length - 5, 5);
                    }
                    else
                    {
                        die = original_link.Substring(original_link.Length - 6, 5);
                    }
                    //查询关键帧来源，记录待检测的视频
                    string videoName = "";
                    string keyFrameSource = "";
                    KeyFrameService kfs = new KeyFrameServiceImpl();
                    // The video name is the text after the last '/'. For example, "a/b/v1.mp4"
                    // gives "v1.mp4", and a value without '/' is used whole.
                    keyFrameSource = kfs.getKeyFrameSourceByMusId(die);
                    videoName = keyFrameSource.Split('/')[keyFrameSource.Split('/').Length - 1];
                    // Both lists are appended together, so the same index refers to the same row.
                    // Newthread posts only the names.
                    wjcMusIdList.Add(die);
                    wjcVideoNameList.Add(videoName);
                }
                #region  2021-9-18 增加字段信息
                // For these listed sources, the row is built the same way as in the else branch,
                // except that the avatar image is named by the raw release_source rather than by
                // mediaName.
                if ((selectweb == "河南省网络辟谣平台") || (selectweb == "中国互联网联合辟谣平台") || (selectweb == "河北网络辟谣平台") || (selectweb == "北京市网站联合辟谣平台") || (selectweb == "上海辟谣") || (selectweb == "浙江媒体网站联合辟谣平台") || (selectweb == "青岛市网上辟谣平台") || (selectweb == "内蒙古新闻网辟谣网站") || (selectweb == "温州辟谣举报网") || (selectweb == "四川互联网联合辟谣"))
                {
                    // Stays -1 only until the conversion. -2 marks an id that is not an int.
                    int check_id = -1;//是否进一个步确认是否为数字
                    try
                    {
                        check_id = Convert.ToInt32(ie["id"].ToString());
                    }
                    catch (Exception)
                    {
                        check_id = -2;
                    }
                    rgjc_second_answer = ie["rgjc_answer"].ToString();
                    check_flag = "false";
                    string check_flag_new = "false";
                    // "true" when the automatic or the manual answer is empty, or when they agree.
                    // The pairs that agree are 0-0, 1-1, 2-2, 3-3, and automatic 9 with manual 4,
                    // which comboBox_SelectionChanged writes for the label Classify gives to "9".
                    // For example, "1" against "2" gives "false".
                    if (ie["check_flag"].ToString() == "" || rgjc_second_answer == "")
                    {
                        check_flag_new = "true";
                    }
                    else
                    {
                        if (iig[1] == "0" && rgjc_second_answer == "0")
                        {
                            check_flag_new = "true";
                        }
                        if (iig[1] == "1" && rgjc_second_answer == "1")
                        {
                            check_flag_new = "true";
                        }
                        if (iig[1] == "2" && rgjc_second_answer == "2")
                        {
                            check_flag_new = "true";
                        }
                        if (iig[1] == "3" && rgjc_second_answer == "3")
                        {
                            check_flag_new = "true";
                        }
                        if (iig[1] == "9" && rgjc_second_answer == "4")
                        {
                            check_flag_new = "true";
                        }
                    }
                    check_flag = check_flag_new;
                    #region 开始
                    // Several source names are merged into one, so rows from related sources share
                    // one avatar image name.
                    string mediaName = ie["release_source"].ToString();
                    if (mediaName == "微信24h热文榜")
                    {
                        mediaName = "今日热榜";
                    }
                    if (mediaName == "知乎近期热点·周榜" || mediaName == "知乎近期热点小时榜" || mediaName == "知乎近期热点·日榜" || mediaName == "知乎每日精选")
                    {
                        mediaName = "知乎热榜";
                    }
                    if (mediaName == "河南科技大学百度贴吧" || mediaName == "河南科技大学微博超话")
                    {
                        mediaName = "河南科技大学";
                    }
                    if (mediaName == "快手日榜")
                    {
                        mediaName = "快手";
                    }
                    #endregion
                    // The image address is built from a fixed base plus a code. The conclusion
                    // image uses Conclusion_Show and the next uses iig[1]. The "source,link"
                    // string is the Tag that Repot_Tel and Repot_Email split on ','.
                    senList.Add(new listInfo(check_id, //id
                        "http://www.alsatia.com/WELMETIA/Images/" + ie["release_source"].ToString() + ".png",//头像
                        content_check, 
                        release_time, 
                        ie["original_link"].ToString(), 
                        "http://www.alsatia.com/WELMETIA/Images/l" + Conclusion_Show + ".png",
                        "http://www.alsatia.com/WELMETIA/Images/l" + iig[1] + ".png",
                        ie["release_source"].ToString() + "," + ie["original_link"].ToString(), 
                        rgjc_second_answer, 
                        check_flag,
                        "http://www.alsatia.com/WELMETIA/Images/l" + Repot_Image_Flag + ".png",
                        Info_List_Origin));
                }
                else
                {
                    // Same steps as the branch above, for every source outside that list.
                    int check_id = -1;//是否进一个步确认是否为数字
                    try
                    {
                        check_id = Convert.ToInt32(ie["id"].ToString());
                    }
                    catch (Exception)
                    {
                        check_id = -2;
                    }
                    rgjc_second_answer = ie["rgjc_answer"].ToString();
                    check_flag = "false";
                    string check_flag_new = "false";
                    if (ie["check_flag"].ToString() == "" || rgjc_second_answer == "")
                    {
                        check_flag_new = "true";
                    }
                    else
                    {
                        if (iig[1] == "0" && rgjc_second_answer == "0")
                        {
                            check_flag_new = "true";
                        }
                        if (iig[1] == "1" && rgjc_second_answer == "1")
                        {
                            check_flag_new = "true";
                        }
                        if (iig[1] == "2" && rgjc_second_answer == "2")
                        {
                            check_flag_new = "true";
                        }
                        if (iig[1] == "3" && rgjc_second_answer == "3")
                        {
                            check_flag_new = "true";
                        }
                        if (iig[1] == "9" && rgjc_second_answer == "4")
                        {
                            check_flag_new = "true";
                        }
                    }
                    check_flag = check_flag_new;
                    #region 开始
                    string mediaName = ie["release_source"].ToString();
                    if (mediaName == "微信24h热文榜")
                    {
                        mediaName = "今日热榜";
                    }
                    if (mediaName == "知乎近期热点·周榜" || mediaName == "知乎近期热点小时榜" || mediaName == "知乎近期热点·日榜" || mediaName == "知乎每日精选")
                    {
                        mediaName = "知乎热榜";
                    }
                    if (mediaName == "河南科技大学百度贴吧" || mediaName == "河南科技大学微博超话")
                    {
                        mediaName = "河南科技大学";
                    }
                    if (mediaName == "快手日榜")
                    {
                        mediaName = "快手";
                    }
                    #endregion
                    // Here the avatar uses the merged mediaName, so the merged sources show one
                    // image.
                    senList.Add(new listInfo(check_id, //id
                        "http://www.alsatia.com/WELMETIA/Images/" + mediaName + ".png",//头像
                        content_check, 
                        release_time, 
                        ie["original_link"].ToString(), 
                        "http://www.alsatia.com/WELMETIA/Images/l" + Conclusion_Show + ".png",
                        "http://www.alsatia.com/WELMETIA/Images/l" + iig[1] + ".png",
                        ie["release_source"].ToString() + "," + ie["original_link"].ToString(), 
                        rgjc_second_answer, 
                        check_flag,
                        "http://www.alsatia.com/WELMETIA/Images/l" + Repot_Image_Flag + ".png",
                        Info_List_Origin));
                }
                #endregion
            }
            // Assigned again after every rebuild, even though it is the same collection.
            test.ItemsSource = senList;//加载集合
            // Pre_Click, Next_Click, Refresh and Newthread read this back as the current page, so
            // it must hold a plain integer.
            pageindex.Text = page;//显示页码
        }
        /// <summary>
        /// Shows the background and loading images. It is only invoked through the Dispatcher.
        /// </summary>
        private void Loadgif()
        {
            backimg.Visibility = Visibility.Visible;
            loadimg.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Hides the overlay shown by Loadgif.
        /// </summary>
        private void noLoadgif()
        {
            backimg.Visibility = Visibility.Hidden;
            loadimg.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Runs the keyword as a new query from page 1 with a fresh count. pagenum shows the old
        /// pagecount until the thread updates it.
        /// </summary>
        private void Search_Click(object sender, RoutedEventArgs e)
        {
            conditioninfo = condition.Text;
            pagenum.Text = pagecount.ToString();
            pagein = 1;
            new Thread((s) =>
            {
                loadimg.Dispatcher.Invoke(new Action(Loadgif));
                sqlcount = PageChange.Getcount(selectweb, conditioninfo);
                pagecount = PageChange.count(sqlcount, listnum);
                pagenum.Dispatcher.Invoke(new loadcounts(loadcount), pagecount);
                // The literal 1 matches pagein, which was set to 1 above, so the page fetched and
                // the page label agree.
                DataTable dt = PageChange.GetData(1, sqlcount, pagecount, listnum, selectweb, conditioninfo);
                test.Dispatcher.Invoke(new loaddt(load), dt, pagein.ToString());
                loadimg.Dispatcher.Invoke(new Action(noLoadgif));
            }).Start();
        }

        private delegate void loadcounts(int pagecount);
        #endregion
        #region 界面其余处理事件
        /// <summary>
        /// createdok is false only when a mutex named "w" already exists, for example the one
        /// GO_Click holds until noload. Only then is a running check thread considered for abort.
        /// </summary>
        private void Back_Click(object sender, RoutedEventArgs e)//返回首页
        {
            // The Mutex is created with initial ownership and disposed at once. It serves only to
            // test whether the name exists. If w is running and the user answers No, the method
            // returns and stays on the page. Any exception here is swallowed so that navigation
            // still goes ahead.
            try
            {
                bool createdok = false;//单一程序检测，应该没用了
                Mutex mu = new Mutex(true, "w", out createdok);//单一程序检测，应该没用了
                mu.Dispose();
                if (createdok)
                {

                }
                else
                {
                    if (w.ThreadState == ThreadState.Running)
                    {
                        if (MessageBox.Show("雒盾社交网络安全卫士还在检测中，现在退出可能会发生错误，要继续退出么？", "提示", MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
                        {
                            // After Abort, noload restores the GO button and disposes the checking
                            // mutex, just as it would after a normal finish.
                            w.Abort();//需要先确认是否结束程序
                            noload();
                        }
                        else
                        {
                            return;
                        }
                    }
                }
            }
            catch
            {

            }
            // Shrinks Height from 850 to 0 over 0.15 s. Delay(180) lets the 150 ms animation
            // finish before the page content is cleared.
            Storyboard storyboard = new Storyboard();
            DoubleAnimation da = new DoubleAnimation();
            da.From = 850;
            da.To = 0;
            da.Duration = new Duration(TimeSpan.FromSeconds(0.15));
            Storyboard.SetTarget(da, this);
            Storyboard.SetTargetProperty(da, new PropertyPath("Height"));

            storyboard.Children.Add(da);

            storyboard.Begin();
            Delay(180);
            // Replacing the navigation content with an empty string leaves this page.
            NavigationService.Content = "";//返回的方法
        }
        /// <summary>
        /// Dragging with the left button held down moves the owning window.
        /// </summary>
        private void MainGrid_MouseMove(object sender, MouseEventArgs e)//移动界面方法
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                parentWindow.DragMove();
            }
        }
        /// <summary>
        /// The setting is saved before Shutdown so that it persists to the next start.
        /// </summary>
        private void Close(object sender, RoutedEventArgs e)//关闭程序
        {
            if (MessageBox.Show("是否关闭雒盾社交网络安全卫士？", "提示", MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
            {
                Settings.Default.settingcontrol = true;
                Settings.Default.Save();
                Application.Current.Shutdown();
            }
        }
        private void Little(object sender, RoutedEventArgs e)//最小化界面
        {
            parentWindow.WindowState = WindowState.Minimized;
        }
        /// <summary>
        /// Loops until mm milliseconds have passed, calling DispatcherHelper.DoEvents on each pass.
        /// The caller does not continue before then. Back_Click uses it to wait out its animation,
        /// and the check thread uses it as a 6-second pause.
        /// </summary>
        public static void Delay(int mm)//延迟函数
        {
            DateTime current = DateTime.Now;
            while (current.AddMilliseconds(mm) > DateTime.Now)
            {
                DispatcherHelper.DoEvents();
            }
        }
        /// <summary>
        /// Maps a result code to a label. "~", "1", "2", "3" and "9" have their own labels; any
        /// other code, such as "0" or "4", returns the default label.
        /// </summary>
        public string Classify(string no)//根据编码决定分类结果
        {
            switch (no)//根据编号进行分类
            {
                case "~":
                    return "未检测";
                case "1":
                    return "涉黄";
                case "2":
                    return "涉政";
                case "3":
                    return "涉恐";
                case "9":
                    return "谣言";
                default:
                    return "正常";
            }
        }
        /// <summary>
        /// The link is opened only when it parses as an absolute http or https URI. Anything else,
        /// or a failure in Process.Start, shows the link in a message.
        /// </summary>
        private void Url_Click(object sender, RoutedEventArgs e)//调用默认浏览器打开链接url在datatemplate中设置命令
        {
            Hyperlink hyperlink = sender as Hyperlink;
            string con = hyperlink.Tag.ToString();
            try
            {
                Uri uri;
                if (Uri.TryCreate(con, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                {
                    System.Diagnostics.Process.Start(uri.AbsoluteUri);
                }
                else
                {
                    MessageBox.Show("此链接存在问题，错误链接：" + con, "提示", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            catch
            {
                MessageBox.Show("此链接存在问题，错误链接：" + con, "提示", MessageBoxButton.OK, MessageBoxImage.Information);
            }



        }



        #endregion
        #region 后台检测相关
        /// <summary>
        /// Disables GO and starts the check thread. Mutex "w" is created owned by the UI thread and
        /// is kept in checking until noload. A thread can be started only once, so w is rebuilt
        /// whenever it is not Running; the rebuilt thread then takes the current page and video
        /// queue.
        /// </summary>
        private void GO_Click(object sender, RoutedEventArgs e)//检测点击事件
        {
            isload();
            bool createdok = false;//单一程序检测，应该没用了
            checking = new Mutex(true, "w", out createdok);//单一程序检测，应该没用了
            if (createdok)
            {
                w = Newthread();

            }
            else
            {

            }
            if (w.ThreadState != ThreadState.Running)
            {
                w = Newthread();
                w.Start();
            }
            else
            {
                w.Start();
            }

        }
        /// <summary>
        /// Static, so the thread is shared by every CSI instance rather than held per page.
        /// </summary>
        private static Thread w;
        /// <summary>
        /// The mutex "w" that GO_Click holds while the check runs; noload releases it.
        /// </summary>
        private static Mutex checking;

        private delegate void noload_dg();
        /// <summary>
        /// Runs on the UI thread through GO.Dispatcher. Disposing checking closes the handle
        /// GO_Click opened, so once no other handle exists, Back_Click's mutex test reports
        /// createdok true again.
        /// </summary>
        private void noload()//检测转圈恢复原状
        {
            checking.Dispose();
            loading.Opacity = 0;
            GO.Content = "检测";
            GO.IsEnabled = true;
            GO.Opacity = 1;
        }
        /// <summary>
        /// Swaps the GO button for the loading indicator until noload reverses it.
        /// </summary>
        private void isload()//检测转圈显示
        {
            GO.Content = "检测中...";
            GO.IsEnabled = false;
            GO.Opacity = 0;
            loading.Opacity = 1;
        }
        /// <summary>
        /// Shows the clicked button's Tag in a message box.
        /// </summary>
        private void del_Click(object sender, RoutedEventArgs e)//显示按钮的Tag，测试用
        {
            Button button = sender as Button;
            MessageBox.Show(button.Tag.ToString());
        }
        #endregion
        /// <summary>
        /// When the media ends, moves Position forward 1 ms from where it stopped.
        /// </summary>
        private void MediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            ((MediaElement)sender).Position = ((MediaElement)sender).Position.Add(TimeSpan.FromMilliseconds(1));
        }
        /// <summary>
        /// 以下为检测服务器请求方法
        /// </summary>
        private delegate string Getselect_dg();//捕获获取下拉列表信息

        /// <summary>
        /// Reads select on the UI thread. Newthread therefore calls it through Dispatcher.Invoke.
        /// The address is a fixed base plus the selected Tag and "list".
        /// </summary>
        private string Getselect()//获取检测平台的url链接
        {
            return "http://checkserver.example:6001/" + ((ComboBoxItem)select.SelectedItem).Tag.ToString() + "list";
        }
        /// <summary>
        /// load refills both lists and Refresh clears them. Only wjcVideoNameList is read
        /// elsewhere, in Newthread.
        /// </summary>
        private List<string> wjcMusIdList = new List<string>();//用于判断Url链接按钮是否是收科网的竖屏视频
        private List<string> wjcVideoNameList = new List<string>();//用于判断Url链接按钮是否是收科网的竖屏视频
        /// <summary>
        /// Builds the check thread. The thread posts mydata to the address from Getselect, posts
        /// each queued video name to the video check address, restores the GO button, reports the
        /// result and refreshes the list.
        /// </summary>
        private Thread Newthread()//重新创建检测线程
        {
            // The page number and the queued videos are captured when the thread is built, not
            // when it runs, so a reload while it runs does not change the list it posts.
            mydata["page"] = pageindex.Text;//修改请求检测信息
            List<string> videoNames = new List<string>(wjcVideoNameList);
            Thread threada = new Thread(() =>
            {
                // select belongs to the UI thread, so its Tag is read through Invoke from this
                // worker thread.
                string posturl = select.Dispatcher.Invoke(new Getselect_dg(Getselect), null).ToString();
                // Only the exact string "error" is tested below; any other reply counts as
                // success.
                string result = HttpRequest.POST(posturl, mydata);//获取新闻post返回值
                // Video checks go to a separate fixed address from the one used for the list
                // check.
                string posturl_videocheck = "http://checkserver.example:6066/checkVideo";
                //这是视频检测的端口号
                int error = 0;
                int success = 0;
                // Videos are posted one at a time, with a 6-second Delay after each. For example,
                // three queued names take at least 18 s before the result is shown.
                for (int i = 0; i < videoNames.Count; i++)
                {
                    string result_2 = "";
                    Dictionary<string, string> pairs = new Dictionary<string, string>();
                    pairs.Add("VideoName", videoNames[i]);
                    result_2 = PostJsonData(posturl_videocheck, pairs);
                    Delay(6000);
                    // Only the string "error" counts as a failure, as from a caught exception;
                    // every other return is added to success.
                    if (result_2 == "error")
                    {
                        error++;
                    }
                    else
                    {
                        success++;
                    }
                }
                // Both branches restore the button through the Dispatcher. An "error" reply shows
                // a plain finish message; any other reply shows how many video posts succeeded.
                if (result == "error")
                {
                    GO.Dispatcher.Invoke(new noload_dg(noload));

                    MessageBox.Show("检测完毕", "提示", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    GO.Dispatcher.Invoke(new noload_dg(noload));
                    MessageBox.Show("更新了" + success.ToString() + "条数据", "提示", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                // Reloads the current page, which also rebuilds the video queue from fresh
                // results.
                test.Dispatcher.Invoke(new noload_dg(Refresh));
            });
            return threada;
        }
        /// <summary>
        /// 以下为控件事件处理
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)//只能输入整数，调用TxtInt
        {
            // KeyDown and TextChanged both call TxtInt, so the text is filtered however it was
            // changed.
            TxtInt(sender as TextBox);
        }
        /// <summary>
        /// Tag keeps the last valid integer. For example, "12" sets Tag to 12; typing "12a"
        /// restores "12" and puts the caret at the end. Empty text sets Tag to "".
        /// </summary>
        private void TxtInt(TextBox txt)
        {
            if (txt == null || string.IsNullOrEmpty(txt.Text))//输入为空
                txt.Tag = "";
            else
            {
                try
                {
                    // Assigning Text raises TextChanged again. That nested call sees trimmed text
                    // and either accepts it or restores it the same way.
                    txt.Text = txt.Text.Trim();//去除字符串前后空格，检查是否能转换为int类型
                    txt.Tag = Convert.ToInt32(txt.Text);

                }
                catch//出现错误则表示不是数字，重新赋值
                {
                    // Tag is null only if no valid value was ever entered, so the box is emptied.
                    // A Tag of "" also gives empty text.
                    if (txt.Tag == null)
                        txt.Text = "";
                    else
                        txt.Text = txt.Tag.ToString();//被检测到任然时旧数据
                    txt.SelectionStart = txt.Text.Length;//光标在最后一位
                }
            }
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)//只能输入整数，调用TxtInt
        {
            TxtInt(sender as TextBox);
        }

        /// <summary>
        /// tar is the page shown. PageChange.pre is given that page, and the label then shows tar-1
        /// with a floor of 1. For example, page 3 shows 2, and page 1 stays 1.
        /// </summary>
        private void Pre_Click(object sender, RoutedEventArgs e)//上一页
        {

            int tar = Convert.ToInt32(pageindex.Text);

            new Thread((s) =>
            {
                loadimg.Dispatcher.Invoke(new Action(Loadgif));
                DataTable dt = PageChange.pre(tar, sqlcount, pagecount, listnum, selectweb, conditioninfo);
                if (tar > 1)
                {
                    tar--;
                }
                else
                {
                    tar = 1;
                }
                test.Dispatcher.Invoke(new loaddt(load), dt, tar.ToString());
                loadimg.Dispatcher.Invoke(new Action(noLoadgif));
            }).Start();
            flag = true;

        }

        /// <summary>
        /// Counts again before moving, so pagecount is current. The label shows tar+1, capped at
        /// pagecount. For example, page 5 of 5 stays 5.
        /// </summary>
        private void Next_Click(object sender, RoutedEventArgs e)//下一页
        {
            int tar = Convert.ToInt32(pageindex.Text);

            new Thread((s) =>
            {
                loadimg.Dispatcher.Invoke(new Action(Loadgif));
                sqlcount = PageChange.Getcount(selectweb, conditioninfo);
                pagecount = PageChange.count(sqlcount, listnum);
                pagenum.Dispatcher.Invoke(new loadcounts(loadcount), pagecount);
                DataTable dt = PageChange.next(tar, sqlcount, pagecount, listnum, selectweb, conditioninfo);

                if (tar < pagecount)
                {
                    tar++;
                }
                test.Dispatcher.Invoke(new loaddt(load), dt, tar.ToString());
                loadimg.Dispatcher.Invoke(new Action(noLoadgif));
            }).Start();
            flag = true;
        }

        /// <summary>
        /// An empty box does nothing. Any other number must lie within 1..pagecount, as last
        /// counted, before a thread loads it.
        /// </summary>
        private void Goto_Click(object sender, RoutedEventArgs e)//跳转页面
        {
            if (WantTo.Text=="")
            {

            }
            else
            {
                int tar = Convert.ToInt32(WantTo.Text);
                if (tar < 1 || tar > pagecount)
                {
                    MessageBox.Show("请输入正确的页码", "提示", MessageBoxButton.OK, MessageBoxImage.Information);

                }
                else
                {
                    new Thread((s) =>
                    {
                        loadimg.Dispatcher.Invoke(new Action(Loadgif));
                        DataTable dt = PageChange.GetData(tar, sqlcount, pagecount, listnum, selectweb, conditioninfo);
                        test.Dispatcher.Invoke(new loaddt(load), dt, tar.ToString());
                        loadimg.Dispatcher.Invoke(new Action(noLoadgif));
                    }).Start();
                    WantTo.Text = "";
                    flag = true;
                }
            }
        }


        /// <summary>
        /// Loads page 1 using the cached sqlcount and pagecount, without counting again.
        /// </summary>
        private void Start_Click(object sender, RoutedEventArgs e)
        {
            new Thread((s) =>
            {
                loadimg.Dispatcher.Invoke(new Action(Loadgif));

                DataTable dt = PageChange.GetData(1, sqlcount, pagecount, listnum, selectweb, conditioninfo);
                test.Dispatcher.Invoke(new loaddt(load), dt, "1");
                loadimg.Dispatcher.Invoke(new Action(noLoadgif));
            }).Start();
            flag = true;

        }

        /// <summary>
        /// Loads the last page according to the cached pagecount, and shows that number as the
        /// page.
        /// </summary>
        private void End_Click(object sender, RoutedEventArgs e)
        {
            new Thread((s) =>
            {
                loadimg.Dispatcher.Invoke(new Action(Loadgif));
                DataTable dt = PageChange.GetData(pagecount, sqlcount, pagecount, listnum, selectweb, conditioninfo);
                test.Dispatcher.Invoke(new loaddt(load), dt, pagecount.ToString());

                loadimg.Dispatcher.Invoke(new Action(noLoadgif));
            }).Start();
            flag = true;
        }

        /// <summary>
        /// pagein is reset before loadlist reads it, so a new source opens at page 1.
        /// </summary>
        private void select_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            pagein = 1;
            if (loaded)
                loadlist();
        }

        /// <summary>
        /// Tag is "source,link", as built in load. A source not listed leaves the number empty. A
        /// link that itself contains a comma shows only up to that comma.
        /// </summary>
        private void Repot_Tel(object sender, RoutedEventArgs e)//举报电话弹窗
        {
            MenuItem menuItem = sender as MenuItem;
            string[] arr = menuItem.Tag.ToString().Split(',');
            string tel = "";
            switch (arr[0])
            {
                case "知乎热榜":
                    tel = "010-82716601";
                    break;
                case "晒科网":
                    tel = "0000-00000000";
                    break;
                case "微博热榜":
                    tel = "4000520066";
                    break;
                case "豆瓣影评":
                    tel = "4008353331-9";
                    break;
                case "豆瓣书评":
                    tel = "4008353331-9";
                    break;
                case "河北网络辟谣平台":
                    tel = "0311-67563366";
                    break;
                case "浙江媒体网站联合辟谣平台":
                    tel = "0571-85311124";
                    break;
                case "青岛市网上辟谣平台":
                    tel = "(0532)80889900-807";
                    break;
                case "内蒙古新闻网辟谣网站":
                    tel = "0471-6659725";
                    break;
                case "温州辟谣举报网":
                    tel = "10000000000|10000000001";
                    break;
                case "河南省网络辟谣平台":
                    tel = "0371-65905405";
                    break;
                case "四川互联网联合辟谣":
                    tel = "0371-65905405";
                    break;
            }
            MessageBox.Show("举报对象：" + arr[0] + "\n举报电话：" + tel + " \n信息链接：" + arr[1], "提示", MessageBoxButton.OK, MessageBoxImage.Information);

        }
        /// <summary>
        /// Same Tag split as Repot_Tel. A source not in the switch shows an empty address.
        /// </summary>
        private void Repot_Email(object sender, RoutedEventArgs e)//举报邮箱弹窗
        {
            MenuItem menuItem = sender as MenuItem;
            string[] arr = menuItem.Tag.ToString().Split(',');
            string email = "";
            switch (arr[0])
            {
                case "知乎热榜":
                    email = "jubao@zhihu.com";
                    break;
                case "晒科网":
                    email = "alsatia@126.com";
                    break;
                case "微博热榜":
                    email = "jubao@vip.sina.com";
                    break;
                case "豆瓣影评":
                    email = "tousu@douban.com";
                    break;
                case "豆瓣书评":
                    email = "tousu@douban.com";
                    break;
                case "河北网络辟谣平台":
                    email = "hbrbwgk@126.com";
                    break;
                case "浙江媒体网站联合辟谣平台":
                    email = "zjol@600633.cn|zjol@8531.cn";
                    break;
                case "青岛市网上辟谣平台":
                    email = "xin@qdxin.cn";
                    break;
                case "内蒙古新闻网辟谣网站":
                    email = "report-a@example.com";
                    break;
                case "温州辟谣举报网":
                    email = "report-b@example.com";
                    break;
                case "河南省网络辟谣平台":
                    email = "henaniio@163.com";
                    break;
                case "四川互联网联合辟谣":
                    email = "henaniio@163.com";
                    break;
            }
            MessageBox.Show("举报对象：" + arr[0] + "\n举报邮箱：" + email + "\n信息链接：" + arr[1], "提示", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)//刷新按钮
        {
            Refresh();
        }
        /// <summary>
        /// The queues are cleared on the UI thread before the reload. The thread then recounts and
        /// reloads the page shown in pageindex, and load refills the queues.
        /// </summary>
        private void Refresh()//刷新数据列表
        {
            //虽然两个list要用到，但两个方法不能调用同一个list
            //wjcVideoNameList和wjcMusIdList用的地方不一样
            wjcVideoNameList.Clear();
            wjcMusIdList.Clear();
            int tar = Convert.ToInt32(pageindex.Text);
            new Thread((s) =>
            {
                loadimg.Dispatcher.Invoke(new Action(Loadgif));
                sqlcount = PageChange.Getcount(selectweb, conditioninfo);
                pagecount = PageChange.count(sqlcount, listnum);
                pagenum.Dispatcher.Invoke(new loadcounts(loadcount), pagecount);
                DataTable dt = PageChange.GetData(tar, sqlcount, pagecount, listnum, selectweb, conditioninfo);
                int count1 = dt.Rows.Count;
                test.Dispatcher.Invoke(new loaddt(load), dt, tar.ToString());
                loadimg.Dispatcher.Invoke(new Action(noLoadgif));
            }).Start();
        }
        /// <summary>
        /// Sets the check scope for the next post: "all" for the all button and "this" for
        /// thispage. Other names leave it unchanged.
        /// </summary>
        private void radio_checked(object sender, RoutedEventArgs e)
        {
            RadioButton rd = sender as RadioButton;
            if (rd == null)
                return;
            if (rd.Name == "all")    //当检测范围为所有的情况时
            {
                mydata["key"] = "all";
            }
            if (rd.Name == "thispage")  //当检测范围是仅当前页面信息时
            {
                mydata["key"] = "this";
            }
        }

        /// <summary>
        /// A selection that replaces no previous item is skipped, so only a change from one label
        /// to another is saved.
        /// </summary>
        private void comboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0)
            {
                string release_source = "";//用于确认是哪个媒体的判断类型
                string cb = "";
                string checkName = "-1";
                int st = -1;
                foreach (ComboBoxItem item in e.AddedItems)
                {
                    cb = item.Content.ToString();//获取下拉类表的数据
                    // Takes three characters from index 39 of the item's Uid. The Uid must be at
                    // least 42 characters long. The result is compared only with one source name
                    // below.
                    release_source = item.Uid.ToString().Substring(39, 3);
                    // Every debunking-platform source name listed in this file contains this word.
                    // With all sources shown, it routes the update to Update_Pypt_RgjcAnswer.
                    bool yaoyanJuBao = item.Uid.ToString().Contains("辟谣");
                    if (cb != "")
                    {
                        // The five labels map to the codes "0" to "4". Text that is empty or not
                        // listed leaves "-1", and nothing is updated.
                        if (cb == "正常")
                            checkName = "0";
                        else if (cb == "涉黄")
                            checkName = "1";
                        else if (cb == "涉政")
                            checkName = "2";
                        else if (cb == "涉恐")
                            checkName = "3";
                        else if (cb == "谣言")
                            checkName = "4";
                    }
                    int id = -1;
                    // The row id stored in the Tag. The listInfo id can be -2 when the row id was
                    // not an integer.
                    id = Convert.ToInt32(item.Tag.ToString());
                    if (checkName != "-1" && id != -1)
                    {
                        // This local hides the senList field. Only Id and Rgjc_Answer are set for
                        // the update call.
                        listInfo senList = new listInfo();
                        senList.Id = id;
                        senList.Rgjc_Answer = checkName;
                        //调用数据库的方法
                        CSIService sc = new CSIServiceImpl();
                        MessageBoxResult result;
                        // Chooses one of three update methods from the selected source. When all
                        // sources are shown, the row's own source decides instead. Every path asks
                        // for confirmation, and answering No updates nothing.
                        if (selectweb == "晒科网")
                        {
                            result = MessageBox.Show("确认要更新标注吗？", "更新提示", MessageBoxButton.YesNo, MessageBoxImage.Question);
                            if (result == MessageBoxResult.Yes)
                            {
                                st = sc.Update_Sky_RgjcAnswer(senList);
                            }
                        }
                        else if (selectweb == "知乎热榜" || selectweb == "豆瓣影评" || selectweb == "百度贴吧" || selectweb == "豆瓣书评" || selectweb == "微博热榜")
                        {
                            result = MessageBox.Show("确认要更新标注吗？", "更新提示", MessageBoxButton.YesNo, MessageBoxImage.Question);
                            if (result == MessageBoxResult.Yes)
                            {
                                st = sc.Update_WbrsEtc_RgjcAnswer(senList);
                            }
                        }
                        else if (selectweb == "中国互联网联合辟谣平台" || selectweb == "河南省网络辟谣平台" || selectweb == "河北网络辟谣平台" || selectweb == "上海辟谣" || selectweb == "北京市网站联合辟谣平台" || selectweb == "浙江媒体网站联合辟谣平台" || selectweb == "青岛市网上辟谣平台" || selectweb == "内蒙古新闻网辟谣网站" || selectweb == "温州辟谣举报网" || selectweb == "四川互联网联合辟谣")
                        {
                            result = MessageBox.Show("确认要更新标注吗？", "更新提示", MessageBoxButton.YesNo, MessageBoxImage.Question);
                            if (result == MessageBoxResult.Yes)
                            {
                                st = sc.Update_Pypt_RgjcAnswer(senList);
                            }
                        }
                        else if (selectweb == "所有网站")
                        {
                            if (release_source == "晒科网")
                            {
                                result = MessageBox.Show("确认要更新标注吗？", "更新提示", MessageBoxButton.YesNo, MessageBoxImage.Question);
                                if (result == MessageBoxResult.Yes)
                                {
                                    st = sc.Update_Sky_RgjcAnswer(senList);
                                }
                            }
                            else
                            {
                                if (yaoyanJuBao)
                                {
                                    result = MessageBox.Show("确认要更新标注吗？", "更新提示", MessageBoxButton.YesNo, MessageBoxImage.Question);
                                    if (result == MessageBoxResult.Yes)
                                    {
                                        st = sc.Update_Pypt_RgjcAnswer(senList);
                                    }
                                }
                                else
                                {
                                    result = MessageBox.Show("确认要更新标注吗？", "更新提示", MessageBoxButton.YesNo, MessageBoxImage.Question);
                                    if (result == MessageBoxResult.Yes)
                                    {
                                        st = sc.Update_WbrsEtc_RgjcAnswer(senList);
                                    }
                                }
                            }
                        }
                        // Marks that a row was handled, so the list is re-read below.
                        flag = false;
                    }
                }
                // Re-reading the page makes every row show its stored answer, including after the
                // user answered No.
                if (flag == false)
                {
                    test.Dispatcher.Invoke(new noload_dg(Refresh));
                    flag = true;
                }

            }
        }
        /// <summary>
        /// Takes the id from the button's Uid using the same last-5-characters rule as load, and
        /// opens a KeyFrame window for that id, owned by the parent window. The 200 ms Sleep blocks
        /// the UI thread before the overlay is hidden.
        /// </summary>
        private void Video_Show(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            string binge = "";
            binge = btn.Uid.Substring(btn.Uid.Length - 1, 1);
            string die = "";
            if (binge != "&")
            {
                die = btn.Uid.Substring(btn.Uid.Length - 5, 5);
            }
            else
            {
                die = btn.Uid.Substring(btn.Uid.Length - 6, 5);
            }
            KeyFrame IOWIN_Yun = new KeyFrame(die);
            IOWIN_Yun.Owner = ParentWindow;
            IOWIN_Yun.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            IOWIN_Yun.Show();
            Thread.Sleep(200);
            loadimg.Dispatcher.Invoke(new Action(noLoadgif));
        }
        /// <summary>
        /// Only images tagged "Hand" respond. They extract the id and open the window exactly as
        /// Video_Show does.
        /// </summary>
        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Image image = (Image)sender;
            if (image.Tag.ToString() == "Hand")
            {
                string binge = "";
                binge = image.Uid.Substring(image.Uid.Length - 1, 1);
                string die = "";
                if (binge != "&")
                {
                    die = image.Uid.Substring(image.Uid.Length - 5, 5);
                }
                else
                {
                    die = image.Uid.Substring(image.Uid.Length - 6, 5);
                }
                KeyFrame IOWIN_Yun = new KeyFrame(die);
                IOWIN_Yun.Owner = ParentWindow;
                IOWIN_Yun.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                IOWIN_Yun.Show();
                Thread.Sleep(200);
                loadimg.Dispatcher.Invoke(new Action(noLoadgif));
            }
        }

        /// <summary>
        /// Posts the dictionary as a JSON object, for example {"VideoName":"v1.mp4"}. It returns
        /// "error" when the reply's "code" is "201" and "success" for any other code. Any
        /// exception, including a non-JSON reply or a reply without "code", shows a message and
        /// returns "error".
        /// </summary>
        private string PostJsonData(string url, Dictionary<string, string> pairs)
        {
            string result = string.Empty;
            string return_result = "";
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                // Timeout is in milliseconds, so the request may wait up to 10000 s.
                request.Timeout = 10000000;//超时时间设置为10000秒
                request.Method = "POST";
                request.KeepAlive = true;
                // Every request carries the same fixed Authorization header value.
                request.Headers.Add("Authorization", "token");

                request.ContentType = "application/json";
                string json = JsonConvert.SerializeObject(pairs);
                // 转成网络流  
                byte[] buf = System.Text.Encoding.GetEncoding("UTF-8").GetBytes(json);
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(buf, 0, buf.Length);
                }

                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                string retString = "";
                StreamReader streamReader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding("utf-8"));
                retString = streamReader.ReadToEnd();
                streamReader.Close();
                streamReader.Dispose();
                // Parsing fails, and so goes to the catch, when the body is not JSON; reading
                // "code" fails when that key is missing.
                JObject jsonObj = JObject.Parse(retString);
                string status_code = (jsonObj["code"]).ToString();
                if (status_code == "201")
                {
                    return_result = "error";
                }
                else
                {
                    return_result = "success";
                }
            }
            catch (Exception ex)
            {
                result = ex.Message;
                return_result = "error";
            }
            // A message is shown only when an exception set result. A "201" code returns "error"
            // without any message.
            if (result != string.Empty)
                MessageBox.Show(result);
            return return_result;
        }

    }
}
