/*
 * Lists fake-information detection results one page at a time, and lets the user start a
 * server-side check and correct labels by hand. Each page load (startup, site change, search,
 * paging and refresh) runs on a new worker thread. That thread shows the loading image, gets a
 * DataTable from PageChange (usually after a fresh count), and goes back through the Dispatcher
 * into load, which turns each DataRow into a listInfo bound to the list control. GO_Click creates
 * a named mutex "w" and starts the thread from Newthread; that thread posts to the check service,
 * then disposes the mutex through noload and reloads the current page. Changing a row's label
 * combo box writes the new label through a DFIService update chosen by the selected site, then
 * refreshes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WELMETIA.Service;
using WELMETIA.Service.UserServiceImpl;

namespace WELMETIA.View
{
    /// <summary>
    /// DFI.xaml 的交互逻辑
    /// </summary>
    public partial class DFI : Page
    {
        #region
        /// <summary>
        /// Signature for parameterless UI-thread callbacks, noload and Refresh, invoked from worker
        /// threads.
        /// </summary>
        private delegate void noload_dg();
        /// <summary>
        /// Signature used to pass the computed page count back to loadcount on the UI thread.
        /// </summary>
        private delegate void loadcounts(int pagecount);
        /// <summary>
        /// Total matching rows from PageChange.Getcount; worker threads write it, and the paging
        /// handlers that do not recount reuse it.
        /// </summary>
        private int sqlcount;
        /// <summary>
        /// Page count from PageChange.count(sqlcount, listnum); Goto_Click checks input against it
        /// and End_Click loads it as the last page.
        /// </summary>
        private int pagecount;
        /// <summary>
        /// Site key taken from the selected item's Uid in loadlist; it chooses what PageChange
        /// queries and which update method comboBox_SelectionChanged calls.
        /// </summary>
        private string selectweb;
        private MainWindow parentWindow;
        /// <summary>
        /// Check settings with keys "key" (scope, set by loadlist and radio_checked), "count" (rows
        /// per page) and "page" (page text captured each time Newthread is called).
        /// </summary>
        private Dictionary<string, string> mydata;
        /// <summary>
        /// The check thread. It is static, so every DFI instance shares it, and GO_Click replaces
        /// it whenever it is not running.
        /// </summary>
        private static Thread w;
        /// <summary>
        /// The mutex "w" that GO_Click holds while the check runs; noload releases it.
        /// </summary>
        private static Mutex checking;
        /// <summary>
        /// Must be set by the host before the page is dragged or minimized, since
        /// MainGrid_MouseMove and Little use the window directly.
        /// </summary>
        public MainWindow ParentWindow
        {
            get
            {
                return parentWindow;
            }

            set
            {
                parentWindow = value;
            }
        }
        /// <summary>
        /// Only ever set to 1 here; the page actually shown is kept in pageindex.Text.
        /// </summary>
        private int pagein = 1;//页码记录
        /// <summary>
        /// Rows per page, passed to every PageChange call and stored in mydata["count"].
        /// </summary>
        private int listnum = 13;//页面条数记录
        /// <summary>
        /// Guards select_SelectionChanged so it does not reload before the constructor has
        /// finished.
        /// </summary>
        bool loaded = false;
        string conditioninfo = "";//查询条件
        /// <summary>
        /// MusIDs and key-frame file names of rows from the video-check source that lack a full
        /// result on the current page; rebuilt on every load.
        /// </summary>
        List<string> wjcMusIdList = new List<string>();
        List<string> wjcVideoNameList = new List<string>();
        /// <summary>
        /// One collection reused for every page: load clears it, refills it and assigns it as
        /// ItemsSource.
        /// </summary>
        ObservableCollection<listInfo> senList = new ObservableCollection<listInfo>();

        #endregion
        /// <summary>
        /// Builds the check settings, prepares a check thread without starting it, then loads the
        /// first page of the selected site.
        /// </summary>
        public DFI()
        {
            InitializeComponent();
            mydata = new Dictionary<string, string>();
            mydata.Add("key", "all");//检查范围
            mydata.Add("count", listnum.ToString());//检查条数
            // Reads the page text as XAML set it, so this holds the initial value, not a later
            // page.
            mydata.Add("page", pageindex.Text);//页码
            w = Newthread();
            // Set before loadlist so selection events raised while InitializeComponent builds the
            // page do not reload ahead of this call.
            loaded = true;
            loadlist();
        }

        /// <summary>
        /// Sets the filter controls for the newly selected site and clears the search condition and
        /// check scope. It then loads page pagein with no condition on a worker thread.
        /// </summary>
        private void loadlist()
        {
            

            //按网站的不同加载不同的查询项目和查询方式
            selectweb = ((ComboBoxItem)select.SelectedItem).Uid.ToString();
          
            // Tag picks the layout and Uid (selectweb) picks the data source; every item of the
            // select combo box needs both, or ToString throws.
            string selcase = ((ComboBoxItem)select.SelectedItem).Tag.ToString();
           
            switch (selcase)
            {
                // "all" shows the check button and hides the check-type options. "" hides the
                // button and the loading image and widens the condition box to 330. Any other tag
                // shows everything with a 130-wide box.
                case "all":
                    checktype.Visibility = Visibility.Hidden;
                    GO.Visibility = Visibility.Visible;
                    all.IsChecked = true;
                    conditiontitle.Margin = new Thickness(44, 0, 0, 0); ;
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
            condition.Text = "";
            conditioninfo = "";
            // A site change always returns the check scope to the whole list, matching
            // all.IsChecked above.
            mydata["key"] = "all";

            // Queries run off the UI thread and each control update inside goes through a
            // Dispatcher, in this order: spinner on, count, page data, spinner off.
            new Thread(() =>
            {
                //查询结果集信息

                loadimg.Dispatcher.Invoke(new Action(Loadgif));


                // An empty condition counts all rows of the site.
                sqlcount = PageChange.Getcount(selectweb, "");
                pagecount = PageChange.count(sqlcount, listnum);
                // The page count label is updated before the data, so it is already in place when
                // the rows appear.
                pagenum.Dispatcher.Invoke(new loadcounts(loadcount), pagecount);


                DataTable dt = PageChange.GetData(pagein, sqlcount, pagecount, listnum, selectweb, "");
                test.Dispatcher.Invoke(new loaddt(load), dt, pagein.ToString());


                loadimg.Dispatcher.Invoke(new Action(noLoadgif));
            }
            ).Start();
        }

        /// <summary>
        /// Runs on the UI thread through the loadcounts delegate.
        /// </summary>
        private void loadcount(int pagecount)
        {

            pagenum.Text = pagecount.ToString();

        }

        public delegate void loaddt(DataTable dt,string pagein);//加载数据
        /// <summary>
        /// Runs on the UI thread. For each row of dt it rebuilds senList with the source icon,
        /// result icons, annotation code and highlight flag, then sets the page label to page. The
        /// video lists are emptied first so they describe only the current page.
        /// </summary>
        private void load(DataTable dt, string page)
        {
            
            string isWjcInformtion = "";//当前单元的信息是否是晒科网的谣言信息，若是，则标红以供用户识别
           
            senList.Clear();
            //清空晒科网谣言信息暂存的集合
            wjcMusIdList.Clear();
            wjcVideoNameList.Clear();

            string[] checkresult;
            // The two results split out of Fakedetec_model; only checkresult[1] is used below.
            checkresult = new string[2] { "", "" };//分别用来存放两个检测结果
            int zznum = dt.Rows.Count;

            foreach (DataRow line in dt.Rows)
            {

                // Splits by text length. "1" becomes {"0","1"}. A two-character value such as "-1"
                // becomes {"-","1"}. An empty or longer value becomes {"l","l"}.
                switch (line["Fakedetec_model"].ToString().Length.ToString())//判断检查结果的格式，同理的把两个结果分别存到数组
                {
                    case "1":
                        checkresult[0] = "0";
                        checkresult[1] = line["Fakedetec_model"].ToString();
                        break;
                    case "2":
                        checkresult[0] = line["Fakedetec_model"].ToString().Substring(0, 1);
                        checkresult[1] = line["Fakedetec_model"].ToString().Substring(1, 1);
                        break;
                    default:
                        checkresult[0] = "l";
                        checkresult[1] = "l";
                        break;

                }

                // An empty (DBNull) release_time is shown empty; any other value must convert to a
                // DateTime.
                string sftj = line["release_time"] is DBNull ? "" : Convert.ToDateTime(line["release_time"]).ToString("yyyy-MM-dd HH:mm:ss");//时间格式化
                string zxx = line["content_check"].ToString().Replace("\r", "").Replace("\n", "");//去掉查询中的换行符
                string Way;//标注方式
                string wjcAnswerStr1 = ""; //晒科网标注（与算法比较的用）
                string Rest = "";
                string wjcAnswerStr2 = "";//晒科网视频标注值
                string wjcVideoCheck = "";//晒科网视频检测值
                // Way "Hand" marks rows from this source; Image_MouseDown opens the key-frame
                // window only for "Hand" rows.
                if (line["release_source"].ToString()== "晒科网")
                    Way = "Hand";
                else
                    Way = "No";

                //当检索来源为晒科网是获取视频检测信息
                if (line["release_source"].ToString()!= "晒科网")
                    wjcAnswerStr2 = "n";
                else{

                    string zhuangtai = "";//存储晒科网视频送检状态，为"&"是表示当前处于视频检测过程中
                    // The MusID is the last 5 characters of original_link, or the 5 before a
                    // trailing "&", so a link ending in "12345&" gives "12345". The link must be
                    // at least 6 characters long, or Substring throws.
                    string original_link = line["original_link"].ToString();
                    //分割检测URL， 判断锁检验是否vote地址是否在检测过程中
                    zhuangtai = original_link.Substring(original_link.Length - 1, 1);
                    string MusID = "";//存储musID
                    //判断分割长度
                    if (zhuangtai != "&")
                        MusID = original_link.Substring(original_link.Length - 5, 5);
                    else
                        MusID = original_link.Substring(original_link.Length - 6, 5);
                    // Looks up the video result for this MusID. "" sets Way back to "No", "00" to
                    // "03" become "0" to "3", and any other value leaves wjcAnswerStr2 empty. Rows
                    // from other sources get "n".
                    CSIService cSIService = new CSIServiceImpl();
                    wjcVideoCheck = cSIService.getVideoCheck(MusID);
                  
                    if (wjcVideoCheck == "")
                    {
                        wjcAnswerStr2 = "l";  //没有视频检测结果
                        Way = "No";//没有检测结果 将标注方式设置为No

                    }
                    else if (wjcVideoCheck == "00")
                        wjcAnswerStr2 = "0";
                    else if (wjcVideoCheck == "01")
                        wjcAnswerStr2 = "1";
                    else if (wjcVideoCheck == "02")
                        wjcAnswerStr2 = "2";
                    else if (wjcVideoCheck == "03")
                        wjcAnswerStr2 = "3";



                }

                //--------------------------------------below is configure the URL and the Answers----------------------------------

                wjcAnswerStr1 = "";
                // For model "-1" this is "1", because the length split keeps the second character.
                wjcAnswerStr1 = checkresult[1];//判断Answer1的题组类型

                Rest = "";
                // The full model text picks the result icon code Rest: "1" gives "9", "0" gives
                // "0" and "-1" gives "l". Any other value leaves Rest empty.
                string model = line["Fakedetec_model"].ToString();

                //根据检测结果转换触发
                switch (model)
                {
                    case "1":
                        Rest = "9";
                        break;
                    case "0":
                        Rest = "0";
                        break;
                    case "-1":
                        Rest = "l";
                        isWjcInformtion = "true";
                        
                        break;
                }
                //转换answer1
                string AnswerT1 = "";
                // Annotation "1" or "4" becomes AnswerT1 "4"; anything else, empty included,
                // becomes "0".
                string Annotation = line["Fakedetec_annotation1"].ToString();
                if (Annotation == "1" || Annotation == "4")
                {
                    AnswerT1 = "4";
                }
                else 
                {
                    AnswerT1 = "0";
                }
                
                // && binds tighter than ||, so this is any of the three answer pairs, and only for
                // 晒科网 rows.
                if ((wjcAnswerStr1 == "0" && wjcAnswerStr2 == "l" ||
                     wjcAnswerStr1 == "l" && wjcAnswerStr2 == "0" ||
                     wjcAnswerStr1 == "l" && wjcAnswerStr2 == "l")
                     && (line["release_source"].ToString() == "晒科网"))
                {//如果是晒科网送检而缺少视频分析的Answer2
                    //设置wjcAnswerStr1 和 wjcAnswerStr2 是“l”（未检测）以便晒科网的URL可以正确跳转
                    wjcAnswerStr1 = "l";
                    // After the reset, the key-frame file name for this MusID is recorded.
                    // VideoName is the text after the last '/' of the returned URL, so "a/b/c.mp4"
                    // gives "c.mp4".
                    wjcAnswerStr2 = "l";
                    string zhuangtai = "";//存储晒科网视频送检状态，为"&"是表示当前处于视频检测过程中
                    string original_link = line["original_link"].ToString();
                    //分割检测URL， 判断锁检验是否vote地址是否在检测过程中
                    zhuangtai = original_link.Substring(original_link.Length - 1, 1);
                    string MusID = "";//存储musID
                    //判断分割长度
                    if (zhuangtai != "&")
                        MusID = original_link.Substring(original_link.Length - 5, 5);
                    else
                        MusID = original_link.Substring(original_link.Length - 6, 5);
                    string VideoName = "";
                    string url = "";
                    KeyFrameService kfs = new KeyFrameServiceImpl();
                    url = kfs.getKeyFrameSourceByMusId(MusID);
                    VideoName = url.Split('/')[url.Split('/').Length - 1];
                    wjcMusIdList.Add(MusID);
                    wjcVideoNameList.Add(VideoName);
                }
                

                // -1 is replaced by the parsed id or, when id is empty or not a number, by -2, so
                // -2 marks an unparsable id.
                int ID = -1;
                try {
                    ID= Convert.ToInt32(line["id"].ToString());
                }
                catch (Exception ex) {
                    ID = -2;
                }
                isWjcInformtion = "false";
                //判断当前data是否是晒科网的谣言信息
                string release_source_Flag = "false";

                // The highlight flag is "true" for model "-1". It is also "true" when the model
                // agrees with the hand annotation: model "0" with AnswerT1 "0", or model "1" with
                // AnswerT1 "4". Example: model "1" with annotation "4" gives AnswerT1 "4" and so
                // "true".
                if (model == "-1")
                {
                    release_source_Flag = "true";

                }
                else
                {
                    if (model == "0" && AnswerT1 == "0")
                    {
                        release_source_Flag = "true";
                    }
                    if (model == "1" && AnswerT1 == "4")
                    {
                        release_source_Flag = "true";
                    }
                }

                isWjcInformtion = release_source_Flag;
                // Several release_source values are collapsed onto one icon name so they share an
                // image file; unmatched names use their own text as the file name.
                string ly = line["release_source"].ToString();
                if (ly == "微信24h热文榜") ly = "今日热榜";
                if (ly == "知乎近期热点·周榜" || ly == "知乎近期热点小时榜" || ly == "知乎近期热点·日榜" || ly == "知乎每日精选") ly = "知乎热榜";
                if (ly == "河南科技大学百度贴吧" || ly == "河南科技大学微博超话") ly = "河南科技大学";
                if (ly == "快手日榜") ly = "快手";
                
                // The eighth argument joins release_source and original_link with a comma, the
                // "source,link" shape that Repot_Tel and Repot_Email split apart. Result icons are
                // "l" plus a code, so an empty code gives the file "l.png".
                senList.Add(new listInfo(ID, "http://www.imghost.example/WELMETIA/Images/" + ly + ".png", zxx, sftj, line["original_link"].ToString(), "http://www.imghost.example/WELMETIA/Images/l" + Rest + ".png", "http://www.imghost.example/WELMETIA/Images/l" + checkresult[1] + ".png", line["release_source"].ToString() + "," + line["original_link"].ToString(), AnswerT1, isWjcInformtion, "http://www.imghost.example/WELMETIA/Images/l" + wjcAnswerStr2 + ".png", Way));
                }
            // senList is the same instance each time, so after the first load the view already
            // follows its Clear and Add notifications.
            test.ItemsSource = senList;
                
                // The caller passes the page number to show; Pre_Click and Next_Click adjust it
                // from the one they requested.
                pageindex.Text = page;
            }

        //加载动画
        public delegate void loadgif();//订阅加载gif

        /// <summary>
        /// Shows the overlay and loading image; worker threads call this through
        /// loadimg.Dispatcher.
        /// </summary>
        private void Loadgif()
        {
            backimg.Visibility = Visibility.Visible;
            loadimg.Visibility = Visibility.Visible;
        }
        private void noLoadgif()
        {
            backimg.Visibility = Visibility.Hidden;
            loadimg.Visibility = Visibility.Hidden;
        }



        //执行搜索功能
        private void Search_Click(object sender, RoutedEventArgs e)
        {
            //获取查询条件
            conditioninfo = condition.Text;
            //搜索后记得将页码设置为1，页码数设定为最新的记录
            pagenum.Text = pagecount.ToString();
            // A new search always starts from page 1; pagenum shows the old count until the worker
            // replaces it.
            pagein = 1;

            // Same sequence as loadlist, using the condition read on the UI thread before the
            // thread starts.
            new Thread(() =>
            {
                loadimg.Dispatcher.Invoke(new Action(Loadgif));


                ////查询结果集信息

                sqlcount = PageChange.Getcount(selectweb, conditioninfo);
                pagecount = PageChange.count(sqlcount, listnum);
                pagenum.Dispatcher.Invoke(new loadcounts(loadcount), pagecount);

                DataTable dt = PageChange.GetData(1, sqlcount, pagecount, listnum, selectweb, conditioninfo);
                test.Dispatcher.Invoke(new loaddt(load), dt, pagein.ToString());



                loadimg.Dispatcher.Invoke(new Action(noLoadgif));
            }
            ).Start();
        }
        //执行返回功能
        private void Back_Click(object sender, RoutedEventArgs e)
        {
            // Any exception from the probe or the abort is swallowed, so the exit animation still
            // runs.
            try
            {

                //获取有没有开启
                Boolean isNoRunning = false;
                // createdNew is false when a mutex named "w" already exists, which is taken as a
                // sign that a check is running (GO_Click holds it until noload). This probe is
                // closed at once. Named mutexes are visible system-wide, not just in this process.
                Mutex mu = new Mutex(true, "w", out isNoRunning);
                mu.Dispose();

                //过程没有开启执行
                if (isNoRunning)
                {
                }
                else//有开启过程求是否继资开启
                {
                    // The user is asked only while the check thread is running. A confirmed exit
                    // aborts it and calls noload to dispose the mutex and restore the GO button.
                    if (w.ThreadState == System.Threading.ThreadState.Running)
                    {
                        if (MessageBox.Show("雒盾社交网络安全卫士还在检测中，现在退出可能会发生错误，要继续退出么？", "提示", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                        {
                            w.Abort();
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
            //使用动画在退出窗口
            Storyboard story = new Storyboard();
            // Shrinks the page height from 850 to 0 in 0.15 s.
            DoubleAnimation anima2 = new DoubleAnimation();
            anima2.From = 850;
            anima2.To = 0;
            anima2.Duration = new Duration(TimeSpan.FromSeconds(0.15));
            Storyboard.SetTarget(anima2, this);
            Storyboard.SetTargetProperty(anima2, new PropertyPath("Height"));
            story.Children.Add(anima2);
            story.Begin();
            // Waits 180 ms, a little longer than the 150 ms animation, while still pumping UI
            // events, so the animation ends before the page content is cleared.
            Delay(180);
            // Setting the content to an empty string removes this page from the host frame.
            this.NavigationService.Content = "";
        }
        //执行窗口移动的功能
        private void MainGrid_MouseMove(object sender, MouseEventArgs e)
        {
            // Drags only while the left button is held; parentWindow must already be set.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.parentWindow.DragMove();
            }
        }
        //退出窗口的功能
        private void Close(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("是否关闭雒盾社交网络安全卫士？", "提示", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
            {
                // The setting is saved before Shutdown so it is kept for the next start.
                Properties.Settings.Default.settingcontrol = true;
                Properties.Settings.Default.Save();
                App.Current.Shutdown();
            }
        }
        //执行缩小窗口的功能
        private void Little(object sender, RoutedEventArgs e)
        {
            parentWindow.WindowState = WindowState.Minimized;
        }
        //方法延时
        public static void Delay(int mm)
        {
            // Busy-waits for mm milliseconds and calls DispatcherHelper.DoEvents on every pass;
            // Delay(180) returns after at least 180 ms without leaving the UI frozen.
            DateTime current = DateTime.Now;
            while (current.AddMilliseconds(mm) > DateTime.Now)
            {
                DispatcherHelper.DoEvents();
            }
            return;
        }

        //将model分类为中文
        public string Classify(string no)
        {
            // "~" means unchecked; any code not listed, such as "0" or "4", falls through to 正常.
            switch (no)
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
        //打开信息对应的URL
        private void Url_Click(object sender, RoutedEventArgs e)
        {
            Hyperlink hyper = sender as Hyperlink;
            string url = hyper.Tag.ToString();

            try
            {
                Uri target;
                if (!Uri.TryCreate(url, UriKind.Absolute, out target)
                    || (target.Scheme != Uri.UriSchemeHttp && target.Scheme != Uri.UriSchemeHttps))
                {
                    throw new ArgumentException(url);
                }
                System.Diagnostics.Process.Start(target.AbsoluteUri);
            }
            catch
            {
                MessageBox.Show("此链接存在问题，错误链接：" + url, "提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }


        private void GO_Click(object sender, RoutedEventArgs e)
        {
            // The button is disabled first, so it cannot be clicked again while a check runs;
            // noload enables it again.
            isload();

            Boolean isNoRunning = false;
            // Creating the named mutex with initial ownership sets isNoRunning true when the mutex
            // is new. checking keeps the handle until noload disposes it, and Back_Click's probe
            // detects this handle.
            checking = new Mutex(true, "w", out isNoRunning);
            
            //过程没有开启执行
            if (isNoRunning)
            {
                w = Newthread();
            } else
            {
            }



            // A Thread object can be started only once, so a thread that is not running is
            // replaced by a new one before Start.
            if (w.ThreadState != System.Threading.ThreadState.Running)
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
        /// Runs on the UI thread after a check finishes or is aborted: disposes the mutex handle
        /// and shows the GO button again.
        /// </summary>
        private void noload()
        {
            checking.Dispose();
            loading.Opacity = 0;
            GO.Content = "检测";
            GO.IsEnabled = true;
            GO.Opacity = 1;
        }

        /// <summary>
        /// Hides and disables the GO button (opacity 0) and shows the loading indicator in its
        /// place.
        /// </summary>
        private void isload()
        {
            GO.Content = "检测中...";
            GO.IsEnabled = false;
            GO.Opacity = 0;
            loading.Opacity = 1;
        }


        //专门给按钮加载的事件
        private void del_Click(object sender, RoutedEventArgs e)
        {
            // Shows the button's Tag text as it is.
            Button but = sender as Button;
            MessageBox.Show((but.Tag).ToString());
        }


        //媒体循环播放
        private void MediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            ((MediaElement)sender).Position = ((MediaElement)sender).Position.Add(TimeSpan.FromMilliseconds(1));
        }

        //获取对应的选择检查

        private delegate string Getselect_dg();
        /// <summary>
        /// Combines the selected item's Tag with "list" into a service address; it is called
        /// through the Dispatcher because the combo box belongs to the UI thread.
        /// </summary>
        private string Getselect()
        {
            return "http://checkhost.example:6001/" + ((ComboBoxItem)select.SelectedItem).Tag.ToString() + "list";
        }

        //获取要执行的thread
        private Thread Newthread()
        {
            //开启线程使用列表加载
            mydata["page"] = pageindex.Text;
            // Holds the service's result, which is -1 on failure.
            int updateNum = 0;
            // The thread body posts to the check service, restores the button, reports success
            // when the result is not negative, and reloads the current page.
            return new Thread(() =>
            {
                //检测方式select
                string radiotype = select.Dispatcher.Invoke(new Getselect_dg(Getselect), null).ToString();

                // PostJsonData serializes this as the JSON body {"Id":"1"}.
                Dictionary<string, string> pairs = new Dictionary<string, string>();
                pairs.Add("Id", "1");

                string url = "http://checkhost.example:6088/checkFakeInfo";
                updateNum = PostJsonData(url, pairs);


                GO.Dispatcher.Invoke(new noload_dg(noload), null);
                // This message box is shown from the worker thread, after noload has already run
                // on the UI thread.
                MessageBox.Show(updateNum < 0 ? "检测失败！" : "检测完成！");
                // Refresh is invoked on the UI thread because it reads pageindex.Text.
                test.Dispatcher.Invoke(new noload_dg(Refresh), null);
            });
        }

        //加载dataTable到list表
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Key-down and text-change both route through TxtInt, so the box keeps only integer
            // text.
            TxtInt(sender as TextBox);
        }
        /// <summary>
        /// Keeps a text box numeric by storing the integer value of valid trimmed text in Tag and
        /// putting invalid text back to the last valid value. Example: "12" stores 12; typing "12a"
        /// then fails Convert.ToInt32 and restores "12" with the caret at the end. Setting Text
        /// raises TextChanged, which re-enters this method with the restored text.
        /// </summary>
        private void TxtInt(TextBox txt)
        {
            if (txt == null || string.IsNullOrEmpty(txt.Text))
            {
                // Empty text clears the stored value, so a bad keystroke after it restores "",
                // because a Tag of "" is not null.
                txt.Tag = "";
            }
            else
            {

                try
                {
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
            // Reads the current page on the UI thread; a non-numeric page label throws here.
            int pregate = Convert.ToInt32(pageindex.Text);
            new Thread(() =>
            {
                loadimg.Dispatcher.Invoke(new Action(Loadgif));
                //使用原来的sqlcout和pagecount  不然会因为sqlcount变化导致pageout计算不准确

                DataTable dt = PageChange.pre(pregate, sqlcount, pagecount, listnum, selectweb, conditioninfo);


                // The label counts down to match the previous page and stops at 1: from page 3 it
                // shows 2, and page 1 stays 1.
                if (pregate > 1)
                    pregate = pregate - 1;
                else
                    pregate = 1;

                test.Dispatcher.Invoke(new loaddt(load), dt, pregate.ToString());

                loadimg.Dispatcher.Invoke(new Action(noLoadgif));
            }
            ).Start();
            // While flag is true, comboBox_SelectionChanged skips its Refresh unless an update
            // there sets flag back to false.
            flag = true;
        }
        //下一页
        private void Next_Click(object sender, RoutedEventArgs e)
        {
            int nextgate = Convert.ToInt32(pageindex.Text);
            new Thread(() =>
            {
                loadimg.Dispatcher.Invoke(new Action(Loadgif));
                //重新计算下页数，防止页数变化导致出错
                sqlcount = PageChange.Getcount(selectweb, conditioninfo);
                pagecount = PageChange.count(sqlcount, listnum);
                pagenum.Dispatcher.Invoke(new loadcounts(loadcount), pagecount);


                DataTable dt = PageChange.next(nextgate, sqlcount, pagecount, listnum, selectweb, conditioninfo);
                // Unlike Pre_Click, this recounts first, so the label stops at the fresh
                // pagecount: with 5 pages, page 4 shows 5 and page 5 stays 5.
                if (nextgate < pagecount)
                {
                    nextgate = nextgate + 1;
                }
                
                
                test.Dispatcher.Invoke(new loaddt(load), dt, nextgate.ToString());
                

                loadimg.Dispatcher.Invoke(new Action(noLoadgif));
            }
            ).Start();
            flag = true;
        }
        //指定页
        private void Goto_Click(object sender, RoutedEventArgs e)
        {
            //判断输入框是否为空
            if (WantTo.Text == "")
                return;

            // Text that is not a number throws here; numbers outside 1 to pagecount are refused
            // with a message.
            int num = Convert.ToInt32(WantTo.Text);
            if (num < 1 || num > pagecount)
            {
                MessageBox.Show("请输入正确的页码", "提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else
            {
                new Thread(() =>
                {
                    loadimg.Dispatcher.Invoke(new Action(Loadgif));
                    DataTable dt = PageChange.GetData(num, sqlcount, pagecount, listnum, selectweb, conditioninfo);

                    test.Dispatcher.Invoke(new loaddt(load), dt, num.ToString());

                    loadimg.Dispatcher.Invoke(new Action(noLoadgif));
                }
                ).Start();
                // Cleared at once on the UI thread; the worker has already captured num.
                WantTo.Text = "";
                flag = true;
            }
        }
        //首页
        private void Start_Click(object sender, RoutedEventArgs e)
        {
            new Thread(() =>
            {
                loadimg.Dispatcher.Invoke(new Action(Loadgif));
                DataTable dt = PageChange.GetData(1, sqlcount, pagecount, listnum, selectweb, conditioninfo);


                test.Dispatcher.Invoke(new loaddt(load), dt, "1");


                loadimg.Dispatcher.Invoke(new Action(noLoadgif));
            }
            ).Start();
            flag = true;
        }
        //尾页
        private void End_Click(object sender, RoutedEventArgs e)
        {
            new Thread(() =>
            {
                loadimg.Dispatcher.Invoke(new Action(Loadgif));
                // Loads page number pagecount as the last page; with pagecount 0 it asks
                // PageChange for page 0.
                DataTable dt = PageChange.GetData(pagecount, sqlcount, pagecount, listnum, selectweb, conditioninfo);


                test.Dispatcher.Invoke(new loaddt(load), dt, pagecount.ToString());


                loadimg.Dispatcher.Invoke(new Action(noLoadgif));
            }
            ).Start();
            flag = true;
        }
        private void select_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           
            // A site change always restarts at page 1.
            pagein = 1;
            if (loaded)
                loadlist();
        }
        //举报电话按钮
        private void Repot_Tel(object sender, RoutedEventArgs e)
        {
            MenuItem mi = sender as MenuItem;
            // Tag is expected as "source,link". With no comma, tag[1] throws, and a link that
            // contains a comma is cut at that comma. A source with no case below shows an empty
            // phone entry.
            string[] tag = mi.Tag.ToString().Split(',');
            string telephone = "";
            switch (tag[0])
            {
                case "知乎热榜":
                    telephone = "010-82716601";
                    break;
                case "晒科网":
                    telephone = "0000-00000000";
                    break;
                case "微博热榜":
                    telephone = "4000520066";
                    break;
                case "豆瓣影评":
                    telephone = "4008353331-9";
                    break;
                case "豆瓣书评":
                    telephone = "4008353331-9";
                    break;
                case "河北网络辟谣平台":
                    telephone = "0311-67563366";
                    break;
                case "浙江媒体网站联合辟谣平台":
                    telephone = "0571-85311124";
                    break;
                case "青岛市网上辟谣平台":
                    telephone = "(0532)80889900-807";
                    break;
                case "内蒙古新闻网辟谣网站":
                    telephone = "0471-6659725";
                    break;
                case "温州辟谣举报网":
                    telephone = "13800000000|13800000001";
                    break;
                case "河南省网络辟谣平台":
                    telephone = "0371-65905405";
                    break;
                case "四川互联网联合辟谣":
                    telephone = "0371-65905405";
                    break;
                default:
                    break;


            }
            MessageBox.Show("举报对象：" + tag[0] + "\n举报电话：" + telephone + " \n信息链接：" + tag[1], "提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }



        //举报邮箱
        private void Repot_Email(object sender, RoutedEventArgs e)
        {
            MenuItem mi = sender as MenuItem;
            // Same Tag split as Repot_Tel; an unlisted source shows an empty address.
            string[] tag = mi.Tag.ToString().Split(',');
            string email = "";
            switch (tag[0])
            {
                case "知乎热榜":
                    email = "jubao@zhihu.com";
                    break;
                case "晒科网":
                    email = "service@mail.example";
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
                    email = "report1@mail.example";
                    break;
                case "温州辟谣举报网":
                    email = "report2@mail.example";
                    break;
                case "河南省网络辟谣平台":
                    email = "henaniio@163.com";
                    break;
                case "四川互联网联合辟谣":
                    email = "henaniio@163.com";
                    break;
                default:
                    break;
            }
            MessageBox.Show("举报对象：" + tag[0] + "\n举报邮箱：" + email + "\n信息链接：" + tag[1], "提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);

        }

        //刷新数据库
        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        //刷新前端
        private void Refresh()
        {
            // Reloads the current page with the search condition, recounting first.
            int page = Convert.ToInt32(pageindex.Text);
            // The page number is read once on the UI thread; the worker recounts, so a changed row
            // total reaches the page label before the rows load.
            new Thread(() =>
            {
                loadimg.Dispatcher.Invoke(new Action(Loadgif));
                sqlcount = PageChange.Getcount(selectweb, conditioninfo);
                pagecount = PageChange.count(sqlcount, listnum);
                pagenum.Dispatcher.Invoke(new loadcounts(loadcount), pagecount);

                DataTable dt = PageChange.GetData(page, sqlcount, pagecount, listnum, selectweb, conditioninfo);
                int zznum = dt.Rows.Count;
                test.Dispatcher.Invoke(new loaddt(load), dt, page.ToString());

                loadimg.Dispatcher.Invoke(new Action(noLoadgif));
            }
            ).Start();


        }
        //自定义范围设置
        private void radio_checked(object sender, RoutedEventArgs e)
        {
            // Only radio buttons named all and thispage change the scope, to "all" or "this"
            // respectively.
            RadioButton ra = sender as RadioButton;
            if (ra == null)
                return;
            if (ra.Name == "all")
            {
                mydata["key"] = "all";
            }
            if (ra.Name == "thispage")
            {
                mydata["key"] = "this";
            }

        }
        /// <summary>
        /// Starts false. The paging handlers and the refresh below set it true, and any label
        /// update attempt sets it false.
        /// </summary>
        bool flag = false;
        private void comboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)//直接修改数据库
        {

            // An event that removed nothing, such as a combo box's first selection when its row is
            // created, is ignored, so loading a page writes no labels back.
            if (e.RemovedItems.Count > 0)
            {

                string sfw = "";
                string wzmc = "";
                string dbwg = "-1";
                int fzjg = -1;
                //转换key
                foreach (ComboBoxItem com in e.AddedItems)
                {
                    wzmc = com.Content.ToString();
                    // Takes the 3 characters at offset 43 of Uid, compared below with the source
                    // literal; Uid must be at least 46 characters long, or Substring throws.
                    sfw = com.Uid.ToString().Substring(43, 3);
                    
                    //是辟谣信息
                    bool isPypt = com.Uid.ToString().Contains("辟谣");
                    if (wzmc != "")
                    {
                        // Label text maps to codes: 正常 0, 涉黄 1, 涉政 2, 涉恐 3, 谣言 4. Any other text
                        // keeps "-1", which skips the update.
                        if (wzmc == "正常")
                            dbwg = "0";
                        else if (wzmc == "涉黄")
                            dbwg = "1";
                        else if (wzmc == "涉政")
                            dbwg = "2";
                        else if (wzmc == "涉恐")
                            dbwg = "3";
                        else if (wzmc == "谣言")
                            dbwg = "4";

                    }
                    int id = -1;
                    // Tag carries the row id; non-numeric text throws.
                    id = Convert.ToInt32(com.Tag.ToString());
                    // Every branch asks for confirmation first. Answering No leaves the database
                    // unchanged, but the list still refreshes below.
                    if (dbwg != "-1" && id != -1)
                    {
                        listInfo pamas = new listInfo();
                        pamas.Id = id;
                        pamas.Rgjc_Answer = dbwg;
                        DFIService DFIs = new DFIServiceImpl();
                        // Each group of sites has its own update method: one for this source, one
                        // for the listed social sites and one for the rumor-refuting platforms. In
                        // the all-sites view the row decides, by its Uid slice and by whether its
                        // Uid contains 辟谣.
                        if (selectweb == "晒科网_DFI")
                        {

                            MessageBoxResult question = MessageBox.Show("确认要更新标注吗？", "更新提示", MessageBoxButton.YesNo, MessageBoxImage.Question);
                            if (question == MessageBoxResult.Yes)
                            {
                                fzjg = DFIs.Update_Sky_RgjcAnswer_DFI(pamas);//执行更新
                            }
                            else
                            {
                                //无需执行任何内容
                            }

                        }
                        else if (selectweb == "知乎热榜_DFI" || selectweb == "豆瓣影评_DFI" || selectweb == "百度贴吧_DFI" || selectweb == "豆瓣书评_DFI" || selectweb == "微博热榜_DFI")
                        {
                            MessageBoxResult question = MessageBox.Show("确认要更新标注吗？", "更新提示", MessageBoxButton.YesNo, MessageBoxImage.Question);
                            if (question == MessageBoxResult.Yes)
                            {
                                fzjg = DFIs.Update_WbrsEtc_RgjcAnswer_DFI(pamas);//执行更新
                            }
                            else
                            {
                                //无需执行任何内容
                            }
                        }
                        else if (selectweb == "中国互联网联合辟谣平台_DFI" || selectweb == "河南省网络辟谣平台_DFI" || selectweb == "河北网络辟谣平台_DFI" || selectweb == "上海辟谣_DFI" || selectweb == "北京市网站联合辟谣平台_DFI" || selectweb == "浙江媒体网站联合辟谣平台_DFI" ||
                          selectweb == "青岛市网上辟谣平台_DFI" || selectweb == "内蒙古新闻网辟谣网站_DFI" || selectweb == "温州辟谣举报网_DFI" || selectweb == "四川互联网联合辟谣_DFI")
                        {
                            MessageBoxResult question = MessageBox.Show("确认要更新标注吗？", "更新提示", MessageBoxButton.YesNo, MessageBoxImage.Question);
                            if (question == MessageBoxResult.Yes)
                            {
                                fzjg = DFIs.Update_Pypt_RgjcAnswer_DFI(pamas);//执行更新
                            }
                            else
                            {
                                //无需执行任何内容
                            }
                        }
                        else if (selectweb == "所有网站_DFI")
                        {
                            if (sfw == "晒科网")
                            {
                                MessageBoxResult question = MessageBox.Show("确认要更新标注吗？", "更新提示", MessageBoxButton.YesNo, MessageBoxImage.Question);
                                if (question == MessageBoxResult.Yes)
                                {
                                    fzjg = DFIs.Update_Sky_RgjcAnswer_DFI(pamas);//执行更新
                                }
                                else
                                {
                                    //无需执行任何内容
                                }

                            }
                            else
                            {
                                if (isPypt)
                                {
                                    MessageBoxResult question = MessageBox.Show("确认要更新标注吗？", "更新提示", MessageBoxButton.YesNo, MessageBoxImage.Question);
                                    if (question == MessageBoxResult.Yes)
                                    {
                                        fzjg = DFIs.Update_Pypt_RgjcAnswer_DFI(pamas);//执行更新
                                    }
                                    else
                                    {
                                        //无需执行任何内容
                                    }
                                }
                                else
                                {
                                    MessageBoxResult question = MessageBox.Show("确认要更新标注吗？", "更新提示", MessageBoxButton.YesNo, MessageBoxImage.Question);
                                    if (question == MessageBoxResult.Yes)
                                    {
                                        fzjg = DFIs.Update_WbrsEtc_RgjcAnswer_DFI(pamas);//执行更新
                                    }
                                    else
                                    {
                                        //无需执行任何内容
                                    }
                                    
                                }
                            }
                        }
                        // Reset after any update attempt, so the refresh below reloads the list
                        // even when a paging handler had set flag.
                        flag = false;
                    }
                }
                // Refreshes at most once per event, then sets flag so later events skip the
                // refresh until another update resets it.
                if (!flag)
                {
                    test.Dispatcher.Invoke(new noload_dg(Refresh), null);
                    flag = true;
                }
            }
        }

        //显示视频图片进行比对
        private void Video_Show(object sender, RoutedEventArgs e)
        {
            // Uid holds original_link; the MusID is cut from it the same way as in load.
            Button btn = (Button)sender;

            string zhuangtai = "";//存储晒科网视频送检状态，为"&"是表示当前处于视频检测过程中
            zhuangtai = btn.Uid.Substring(btn.Uid.Length - 1, 1);
            string MusID = "";//存储musID

            if (zhuangtai != "&")
                MusID = btn.Uid.Substring(btn.Uid.Length - 5, 5);
            else
                MusID = btn.Uid.Substring(btn.Uid.Length - 6, 5);
            
            // Opens a non-modal key-frame window centred on the main window, then waits 200 ms
            // before hiding the loading image.
            KeyFrame keyframe = new KeyFrame(MusID);

            keyframe.Owner = (MainWindow)this.ParentWindow;
            keyframe.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            keyframe.Show();
            Thread.Sleep(200);
            loadimg.Dispatcher.Invoke(new Action(noLoadgif));
        }

        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Image img = (Image)sender;
            // Only rows whose Way is "Hand" (晒科网 rows with a video result) open the key-frame
            // window. Uid carries original_link, and the MusID is cut from it as in load.
            if (img.Tag.ToString()=="Hand")
            {
                string zhuangtai = "";//存储晒科网视频送检状态，为"&"是表示当前处于视频检测过程中
                zhuangtai = img.Uid.Substring(img.Uid.Length - 1, 1);
                string MusID = "";//存储musID

                if (zhuangtai != "&")
                    MusID = img.Uid.Substring(img.Uid.Length - 5, 5);
                else
                    MusID = img.Uid.Substring(img.Uid.Length - 6, 5);

                // Same window handling as Video_Show.
                KeyFrame keyframe = new KeyFrame(MusID);

                keyframe.Owner = (MainWindow)this.ParentWindow;
                keyframe.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                keyframe.Show();
                Thread.Sleep(200);
                loadimg.Dispatcher.Invoke(new Action(noLoadgif));
            }
        }

        //发送请求
        private int PostJsonData(string url, Dictionary<string, string> pairs)
        {
            string error = string.Empty;
            // Stays -1 unless the service answers with code 200, in which case it becomes the
            // response's "value".
            int updateNum = -1;
            try
            {
                // The timeout set below is 10,000,000 ms, about 2.8 hours.
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);

                //建立连接超时
 
                httpWebRequest.Timeout = 10000000;

                httpWebRequest.Method = "POST";
                httpWebRequest.KeepAlive = true;
                httpWebRequest.Headers.Add("Authorization", "token");
                httpWebRequest.ContentType = "application/json";
                // The dictionary is serialized as a flat JSON object, for example {"Id":"1"}, and
                // sent as UTF-8.
                var reqData = Newtonsoft.Json.JsonConvert.SerializeObject(pairs);

                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(reqData);
                using (Stream reqStream = httpWebRequest.GetRequestStream())
                {
                    reqStream.Write(bytes, 0, bytes.Length);
                }

                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                string result = "";
                using (StreamReader reader = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.GetEncoding("utf-8")))
                {
                    result = reader.ReadToEnd();
                    reader.Close();
                    reader.Dispose();
                }


                // A body that is not JSON, a missing "code", or a "value" that cannot be cast to
                // int throws, is caught below, and leaves -1.
                JObject resultObject = JObject.Parse(result);

                var result_code = resultObject["code"];
                string returnCode = result_code.ToString();
                if (returnCode == "200")
                {
                    //开启成功
                    updateNum = (int)resultObject["value"];
                }
                else
                {
                    //开启失败
                    updateNum = -1;
                }
            }
            catch (Exception e1)
            {
                // Any network or parsing error is shown in a message box on the calling thread,
                // and -1 is returned. Error HTTP statuses make GetResponse throw, so they also end
                // up here.
                error = e1.Message;
            }
            if (error != string.Empty)
                MessageBox.Show(error);
            return updateNum;
        }
    }
}
