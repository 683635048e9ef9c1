/*
 * Lists users page by page for one restriction, identified by temporary.ControlId and the action
 * type in temporary.Controlflag, and lets each user's ban be toggled. pagein, sqlcount, pagecount,
 * listnum and conditioninfo hold the paging and search state that every navigation handler passes
 * to GetSelviNoData. load rebuilds the bound collection from each fetched page. A toggle inserts
 * or deletes the matching tb_Mus_User row and then reloads the current page. Dragging and
 * minimising go through PWindow.ParentWindow, so PWindow must be set first.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Collections.ObjectModel;

namespace WELMETIA.View
{
    /// <summary>
    /// SelvinoUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class SelvinoUserControl : Page
    {
        private AlsatiaControl parentWindow;
        private int pagein = 1;//当前页面
        private int sqlcount;//总数
        private int pagecount;//总页数
        /// <summary>
        /// Rows per page, passed to every GetSelviNoData call; pagecount is derived from it and the
        /// total.
        /// </summary>
        private int listnum = 16;//每页条数
        private string conditioninfo = "";//条件
        private int type;
        private string controlid;
        private string userflag = "userlist";

        public AlsatiaControl PWindow
        {
            get { return parentWindow; }
            set { parentWindow = value; }
        }

        public SelvinoUserControl()
        {
            InitializeComponent();
            loadlist();
        }
       
        private ObservableCollection<ControlUserlist> controlUserlists = new ObservableCollection<ControlUserlist>();
        private void loadlist()
        {
            sqlcount = GetSelviNoData.Getcount(userflag, "");
            pagecount = GetSelviNoData.count(sqlcount, listnum);
            pagenum.Text = pagecount.ToString();
            
            // Type and ControlId are read once here; a Controlflag outside 1 to 3 leaves the title
            // unchanged.
            type = temporary.Controlflag;
            switch (type)
            {
                case 1:title.Text = "点赞行为控制";break;
                case 2: title.Text = "评论行为控制";break;
                case 3: title.Text = "分享行为控制";break;
            }
           controlid=temporary.ControlId;
            DataTable dt = GetSelviNoData.GetData(pagein, sqlcount, pagecount, listnum, userflag, type,controlid,"");
            load(dt, pagein.ToString());
        }
        private void load(DataTable dt,string page)
        {
            
            controlUserlists.Clear();
            foreach (DataRow dr in dt.Rows)
            {
                string UserId = dr["UserId"].ToString();
                string UserName = dr["UserName"].ToString();
                string Email = dr["Email"].ToString();
                string RegPhone = dr["RegPhone"].ToString();
                // A user shows as 已禁止 when the row's Type equals the current control type, for
                // example Type 2 when Controlflag is 2; any other value, including an empty one,
                // shows 未禁止.
                string Type = type.ToString().Equals(dr["Type"].ToString()) ? "已禁止" : "未禁止";
                controlUserlists.Add(new ControlUserlist
                 (
                 UserId,
                 UserName,
                 Email,
                 RegPhone,
                Type
                 ));
            }

            test.ItemsSource = controlUserlists;
            pageindex.Text = page;
        }

        private void Search_Click(object sender, RoutedEventArgs e)
        {
            // The selected item's Tag names the column to filter on, and the text is wrapped in %
            // wildcards with single quotes doubled. For example, Tag UserName and text o'k give
            // "and UserName like '%o''k%' ". The totals are then recomputed and the search
            // restarts at page 1.
            conditioninfo = "and " + ((ComboBoxItem)select.SelectedItem).Tag?.ToString() + " like '%" + condition.Text.Replace("'", "''") + "%' ";
            sqlcount = GetSelviNoData.Getcount(userflag, conditioninfo);//总条数
            pagecount = GetSelviNoData.count(sqlcount, listnum);//总页数
            pagenum.Text = pagecount.ToString();
            pagein = 1;
            DataTable dt = GetSelviNoData.GetData(1, sqlcount, pagecount, listnum, userflag, type,controlid,conditioninfo);

            load(dt, pagein.ToString());
        }

        private void Close(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("是否关闭雒盾社交网络安全卫士？", "提示", MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
            {
                WELMETIA.Properties.Settings.Default.settingcontrol = true;
                WELMETIA.Properties.Settings.Default.Save();
                Application.Current.Shutdown();
            }
        }

        private void Back_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Media.Animation.Storyboard sb = new System.Windows.Media.Animation.Storyboard();
            System.Windows.Media.Animation.DoubleAnimation showAnimation = new System.Windows.Media.Animation.DoubleAnimation();
            showAnimation.From = 850;
            showAnimation.To = 0;
            showAnimation.Duration = new Duration(TimeSpan.FromSeconds(0.15));
            System.Windows.Media.Animation.Storyboard.SetTarget(showAnimation, this);
            System.Windows.Media.Animation.Storyboard.SetTargetProperty(showAnimation, new PropertyPath("Height"));
            sb.Children.Add(showAnimation);
            sb.Begin();
            // Waits 180 ms, slightly longer than the 0.15 s collapse, before clearing the hosting
            // frame's content.
            Delay(180);
            NavigationService.Content = "";
        }

        private void MainGrid_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                parentWindow.ParentWindow.DragMove();
            }
        }

        private void Little(object sender, RoutedEventArgs e)
        {
            parentWindow.ParentWindow.WindowState = WindowState.Minimized;   
        }

        public static void Delay(int mm)
        {
            DateTime _Now = DateTime.Now;
            // Busy-waits until mm milliseconds after entry, calling DispatcherHelper.DoEvents on
            // each pass instead of sleeping.
            while (_Now.AddMilliseconds(mm) > DateTime.Now)
            {
                DispatcherHelper.DoEvents();
            }
        }

        private void TextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            TxtInt(sender as TextBox);
        }


        /// <summary>
        /// Keeps a box numeric. Text that parses is trimmed and stored as an int in Tag, and text
        /// that fails is replaced by the last stored value with the caret moved to the end. Typing
        /// 12 and then 12a stores 12 and turns the text back into 12; an emptied box stores an
        /// empty Tag.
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
                txt.Text = txt.Text.Trim();
                txt.Tag = Convert.ToInt32(txt.Text);
            }
            catch (Exception)
            {
                if (txt.Tag == null)
                {
                    txt.Text = "";
                }
                else
                {
                    // Assigning Text raises TextChanged again, which re-enters with text that now
                    // parses.
                    txt.Text = txt.Tag.ToString();
                }
                txt.SelectionStart = txt.Text.Length;
            }
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TxtInt(sender as TextBox);
        }

        private void User_Pre_Click(object sender, RoutedEventArgs e)
        {
            // pre fetches relative to the current page, and the label drops by one unless it is
            // already on page 1; 3, for example, becomes 2.
            int index = Convert.ToInt32(pageindex.Text);
            DataTable dt = GetSelviNoData.pre(index, sqlcount, pagecount, listnum, userflag, type, controlid,conditioninfo);
           
            if (index > 1) { index--; ; } else { index = 1; }

            load(dt, index.ToString());
        }

        private void User_Next_Click(object sender, RoutedEventArgs e)
        {
            int index = Convert.ToInt32(pageindex.Text);
            DataTable dt = GetSelviNoData.next(index, sqlcount, pagecount, listnum, userflag, type,controlid,conditioninfo);
            // The label advances only while below pagecount, so on page 5 of 5 it stays at 5.
            if (index < pagecount) { index++; }
            load(dt, index.ToString());
        }
     
        private void User_Goto_Click(object sender, RoutedEventArgs e)
        {
            if (WantTo.Text.Equals("")) return;
            // Numbers outside 1 to pagecount are rejected with a message, and the box keeps its
            // text.
            int index = Convert.ToInt32(WantTo.Text);
            if (index < 1 || index > pagecount) { MessageBox.Show("请输入正确的页码", "提示", MessageBoxButton.OK, MessageBoxImage.Information);return; }
            DataTable dt = GetSelviNoData.GetData(index, sqlcount, pagecount, listnum, userflag, type,controlid,conditioninfo);
            WantTo.Text = "";

            load(dt, index.ToString());

        }

        private void User_Start_Click(object sender, RoutedEventArgs e)
        {
            DataTable dt = GetSelviNoData.GetData(1, sqlcount, pagecount, listnum, userflag, type, controlid, conditioninfo);
            load(dt, "1");
        }

        private void User_End_Click(object sender, RoutedEventArgs e)
        {
            DataTable dt = GetSelviNoData.GetData(pagecount, sqlcount, pagecount, listnum, userflag, type, controlid, conditioninfo);
            load(dt, pagecount.ToString());
        }

        private void qqq(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            string musId = (controlid ?? "").Replace("'", "''");
            string userId = btn.Tag.ToString().Replace("'", "''");
            // Counts the rows for this control, user and type. With none, a row is inserted and
            // the user is banned; with one or more, every matching row is deleted and the ban is
            // lifted, so each click flips the state. Quotes in both ids are doubled before
            // embedding.
            string sql = "select count(1) from tb_Mus_User where [MusId] = '" + musId + "' and [UserId] = '" + userId + "' and [Type]=" + type.ToString();
            int re = Convert.ToInt32(MSSQLHelper.GetSingle(sql));
            if (re == 0)
            {
                sql = "insert into tb_Mus_User([MusId],[UserId],[Type]) values('" + musId + "','" + userId + "'," + type.ToString() + ")";
            }
            else {
                sql = "DELETE FROM tb_Mus_User WHERE [MusId] = '" + musId + "' and [UserId] = '" + userId + "' and [Type]=" + type.ToString();
            }
            // The message appears only when rows were affected, but the page reloads either way so
            // the status column reflects the change.
            if (MSSQLHelper.ExecuteSql(sql) != 0)
            {
                MessageBox.Show("修改成功");
            }
            Refresh();
        }

        private void Refresh()
        {
            // Reloads the page shown in pageindex, reusing the stored counts and search condition.
            int index = Convert.ToInt32(pageindex.Text);
            DataTable dt = GetSelviNoData.GetData(index, sqlcount, pagecount, listnum, userflag, type, controlid, conditioninfo);
            load(dt, pageindex.Text);
        }

    }
}
