/*
 * Shows a paged list of items read through GetSelviNoData. It supports keyword search, first,
 * previous, next, last and go-to paging, and buttons that open a child page for one item. The
 * constructor calls loadlist, which counts rows, works out the page total and loads page 1. Every
 * later query passes the same flag, listnum and current conditioninfo, so counts and pages follow
 * the active search. load rebuilds the shared collection and writes the shown page into pageindex,
 * which the previous and next handlers read back as the current page.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Navigation;

namespace WELMETIA.View
{
    /// <summary>
    /// AlsatiaControl.xaml 的交互逻辑
    /// </summary>
    public partial class AlsatiaControl : Page
    {
        /// <summary>
        /// Host window used for dragging and minimising. It must be set before MainGrid_MouseMove
        /// or Little run, because both dereference it.
        /// </summary>
        public MainWindow ParentWindow
        {
            set { parentWindow = value; }
            get { return parentWindow; }
        }

        private int sqlcount;//查询组件的数量
        private int pagecount;//查询组件的页数
        private int pagein = 1;//当前页数
        private string conditioninfo = "";//条件查询时SQL语句中相关字段
        private string flag = "selvinolist";//判断是那个页面的查询
        private int listnum = 16;//一页的数量
        private int type;//点赞、评论还是分享
        /// <summary>
        /// Bound as the list's ItemsSource. load clears and refills this same instance for every
        /// page.
        /// </summary>
        private ObservableCollection<AlsatiaControlList> alsatiacontrollist = new ObservableCollection<AlsatiaControlList>();
        public string ControlId;
        private MainWindow parentWindow;
        public AlsatiaControl()
        {
            InitializeComponent();

            // Loads the first page as soon as the page is built, with no search condition.
            loadlist();
        }

        //加载item列表
        private void loadlist()
        {
            //查询组件的数量
            sqlcount = GetSelviNoData.Getcount(flag, "");

            //根据查询到的组件数量和ListNum来算出页数
            pagecount = GetSelviNoData.count(sqlcount, listnum);
            // The page total is shown next to the current page number.
            pagenum.Text = pagecount.ToString();

            //查询数据库
            DataTable dt = GetSelviNoData.GetData(pagein, sqlcount, pagecount, listnum, flag, 0, "0", "");

            //列表赋值
            load(dt, pagein.ToString());
        }

        //加载列表
        private void load(DataTable dt, String page)
        {
            // Cleared first so the view shows only this page's rows, not the previous page's.
            alsatiacontrollist.Clear();

            foreach (DataRow dr in dt.Rows)
            {
                // Each row must have MusId, MusName and SecondName columns. The third is passed on
                // as the item's date-time text.
                string id = dr["MusId"].ToString();
                string name = dr["MusName"].ToString();
                string datetime = dr["SecondName"].ToString();

                alsatiacontrollist.Add(new AlsatiaControlList(id, name, datetime));
            }
            test.ItemsSource = alsatiacontrollist;
            // pageindex is the value Pre_Click and Next_Click parse back to an int, so it must
            // always hold a plain page number.
            pageindex.Text = page;
        }

        //条件查询
        private void Search_Click(object sender, RoutedEventArgs e)
        {
            // Single quotes are doubled so the typed text stays inside the SQL literal. For
            // example, input O'Neil becomes and MusName like '%O''Neil%'. The fragment is kept in
            // conditioninfo so later paging keeps this filter.
            conditioninfo = "and MusName like '%" + condition.Text.Replace("'", "''") + "%' ";
            // The count and page total are recomputed for the filtered set before any page is
            // fetched, and the view returns to page 1.
            sqlcount = GetSelviNoData.Getcount(flag, conditioninfo);
            pagecount = GetSelviNoData.count(sqlcount, listnum);
            pagenum.Text = pagecount.ToString();
            pagein = 1;
            //获取当前数据库的查询结果
            DataTable dt = GetSelviNoData.GetData(1, sqlcount, pagecount, listnum, flag, 0, "0", conditioninfo);
            //将结果给listview
            load(dt, pagein.ToString());
        }

        private void Close(object sender, RoutedEventArgs e)//关闭窗口
        {
            // Only on Yes is the settingcontrol setting saved as true, and then the whole
            // application shuts down.
            if (MessageBox.Show("是否关闭雒盾社交网络安全卫士？", "提示", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
            {
                Properties.Settings.Default.settingcontrol = true;
                Properties.Settings.Default.Save();
                App.Current.Shutdown();
            }
        }

        //返回前一页
        private void Back_Click(object sender, RoutedEventArgs e)
        {
            // Animates the page Height from 850 to 0 over 0.15 s. Delay(180) then waits a little
            // longer than the animation before the content is cleared.
            Storyboard sb = new Storyboard();
            DoubleAnimation da = new DoubleAnimation();
            da.From = 850;//开始
            da.To = 0;//结束
            da.Duration = new Duration(TimeSpan.FromSeconds(0.15)); //时间
            Storyboard.SetTarget(da, this);
            Storyboard.SetTargetProperty(da, new PropertyPath("Height"));
            sb.Children.Add(da);
            sb.Begin();

            Delay(180);
            // Replaces this page's content in its navigation host with an empty string.
            this.NavigationService.Content = "";
        }

        private void MainGrid_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                ParentWindow.DragMove();
            }
        }

        private void Little(object sender, RoutedEventArgs e)
        {
            ParentWindow.WindowState = WindowState.Minimized;
        }

        //延时方法
        public static void Delay(int mm)
        {
            // Waits mm milliseconds by polling the clock and calling DispatcherHelper.DoEvents on
            // every pass. The caller does not go on until the time is up.
            DateTime current = DateTime.Now;
            while (current.AddMilliseconds(mm) > DateTime.Now)
            {
                DispatcherHelper.DoEvents();
            }
            return;
        }

        //TextBox范围事件
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Key presses and text changes both go through TxtInt.
            TxtInt(sender as TextBox);
        }
        //TextBox范围事件
        private void TxtInt(TextBox txt)
        {
            // Keeps the box holding an integer. Text that parses is trimmed, and its value is
            // stored in Tag as the last good value. Empty text sets Tag to an empty string. For
            // example, typing 12a over 12 reverts the box to 12.
            if (txt == null || string.IsNullOrEmpty(txt.Text))
            {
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
                    // Tag holds the last value that parsed, so restoring it undoes only the bad
                    // input. With no Tag, the box is emptied.
                    if (txt.Tag == null)
                        txt.Text = "";
                    else
                        txt.Text = txt.Tag.ToString();

                    // Puts the caret at the end after the text is replaced.
                    txt.SelectionStart = txt.Text.Length;
                }
            }
        }
        //TextBox范围事件
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TxtInt(sender as TextBox);
        }
        private void Pre_Click(object sender, RoutedEventArgs e)//上一页点击
        {
            //点击之后将文本框内的数据取回，进行查询的方法。

            int pagein1 = Convert.ToInt32(this.pageindex.Text);
            //调用查询的方法，传入当前页数与页数的最大值，查询且返回一个DataTable

            DataTable dt = GetSelviNoData.pre(pagein1, sqlcount, pagecount, listnum, flag, 0, "0", conditioninfo);
            // The query gets the page shown before the move. The label is then decremented, but
            // never below 1: page 3 becomes 2, and page 1 stays 1.
            if (pagein1 > 1)
            {
                pagein1--;
            }
            else
            {
                pagein1 = 1;
            }

            //更新数据库查询显示结果

            load(dt, pagein1.ToString());

        }

        private void Next_Click(object sender, RoutedEventArgs e)//下一页点击
        {
            //将文本框内的数据取回，进行查询的方法。
            int pagein1 = Convert.ToInt32(this.pageindex.Text);
            //调用查询的方法，传入当前页数与页数的最大值，查询且返回一个DataTable

            DataTable dt = GetSelviNoData.next(pagein1, sqlcount, pagecount, listnum, flag, 0, "0", conditioninfo);
            // Same as Pre_Click in the other direction: the label only advances while it is below
            // pagecount, so on the last page it stays put.
            if (pagein1 < pagecount)
            {
                pagein1++;
            }

            //更新数据库查询显示结果
            load(dt, pagein1.ToString());
        }


        private void Goto_Click(object sender, RoutedEventArgs e)//跳转点击
        {
            //判断数据框内是否为空，如果为空则不做任何事
            if (WantTo.Text == "") return;

            //判断数据框内的数据是否小于1或者大于pagecount，如果是则提示页码错误
            int pagein1 = Convert.ToInt32(WantTo.Text);
            // Only pages from 1 to pagecount are queried. With 5 pages, entering 0 or 6 shows the
            // error and returns.
            if (pagein1 < 1 || pagein1 > pagecount)
            {
                MessageBox.Show("请输入正确的页码", "提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            //点击之后将文本框内的数据取回，进行查询的方法。
            DataTable dt = GetSelviNoData.GetData(pagein1, sqlcount, pagecount, listnum, flag, 0, "0", conditioninfo);
            // The input box is cleared only after a valid jump.
            WantTo.Text = "";

            //更新数据库查询显示结果
            load(dt, pagein1.ToString());

        }

        /// <summary>
        /// Fetches page 1 under the current conditioninfo, so an active search stays applied.
        /// </summary>
        private void Start_Click(object sender, RoutedEventArgs e)//开始按钮
        {
            //按下开始按钮时，传入一个页数为1查询的方法，查询且返回一个DataBale
            DataTable dt = GetSelviNoData.GetData(1, sqlcount, pagecount, listnum, flag, 0, "0", conditioninfo);
            //更新数据库查询显示结果
            load(dt, "1");
        }

        /// <summary>
        /// Fetches page pagecount under the current search and shows that number as the current
        /// page.
        /// </summary>
        private void End_Click(object sender, RoutedEventArgs e)//最后页点击
        {
            //按下最后页按钮时，传入一个页数为pagecount查询的方法，查询且返回一个DataBale
            DataTable dt = GetSelviNoData.GetData(pagecount, sqlcount, pagecount, listnum, flag, 0, "0", conditioninfo);

            //更新数据库查询显示结果
            load(dt, pagecount.ToString());
        }

        private void Like_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            // The button's Tag carries the item id. ControlId and Controlflag are set on temporary
            // before SelvinoUserControl is created; 1 marks like, 2 comment and 3 share.
            temporary.ControlId = btn.Tag.ToString();
            temporary.Controlflag = 1;

            SelvinoUserControl childPage = new SelvinoUserControl();
            // Gives the child page a reference back to this page.
            childPage.PWindow = this;
            // The child page is shown in the frm frame inside this page.
            this.frm.Content = childPage;
        }
        private void Comment_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            temporary.ControlId = btn.Tag.ToString();
            temporary.Controlflag = 2;

            SelvinoUserControl childPage = new SelvinoUserControl();
            childPage.PWindow = this;
            this.frm.Content = childPage;
        }
        private void Share_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            temporary.ControlId = btn.Tag.ToString();
            temporary.Controlflag = 3;

            SelvinoUserControl childPage = new SelvinoUserControl();
            childPage.PWindow = this;
            this.frm.Content = childPage;
        }
    }
}
