/*
 * Signs a user in against the WELMETIA_User table and passes the user name to whoever subscribed
 * to TransfEvent. Login does the database work on a worker thread. It uses dispatcher calls to
 * hide the button, to finish on the UI thread and to restore the button, and on success it fills
 * ThisUser and fades the window out. The window fades in on load and can prefill its fields from a
 * User passed in Tag.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace WELMETIA.View
{
    public partial class LoginWindow : Window
    {
        private Storyboard stdStart, stdEnd;
        private bool Flag;


        public delegate void TransfDelegate(string value);
        /// <summary>
        /// Set by the opener. w raises it with the signed-in name; with no subscriber, w returns
        /// before the fade-out and the window stays open.
        /// </summary>
        public TransfDelegate TransfEvent;
        private User ReceivedUser { get; set; }

        public LoginWindow()
        {
            Flag = false;
            // Loaded gets two handlers: this one prefills the fields, and MainWindow_Loaded starts
            // the fade-in.
            this.Loaded += LoginWindow_Load;
            InitializeComponent();
            // 设置Storyboard
            stdStart = (Storyboard)Resources["start"];
            stdEnd = (Storyboard)Resources["end"];

            // 当淡入淡出结束的时候,关闭窗口
            this.stdEnd.Completed += (s, e) =>
            {
                Close();
            };
            // 当窗体加载的时候启动Storyboard
            Loaded += MainWindow_Loaded;
        }
        private void MainGrid_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        #region 事件
        private void Close(object sender, RoutedEventArgs e)
        {
            this.stdEnd.Begin();
        }
        private void Login(object sender, RoutedEventArgs e)
        {
            // Both boxes are read on the UI thread before the worker starts, since the worker
            // touches only Loginbtn, through its dispatcher.
            string username = SqlEscape(user.Text);
            string password = SqlEscape(this.password.Text);
            Thread th = new Thread(() =>
            {
        
            Loginbtn.Dispatcher.Invoke(new login_dg(loginstory));
            try
            {
            // The input may match either TelePhone or Email. A count of one or more means success,
            // and the first matching row supplies the name, id and role.
            int count = Int32.Parse(MSSQLHelper.GetSingle("select count(1) from [WELMETIA_User] where (TelePhone = '" + username + "' or Email =  '" + username + "') and PassWord = '" + password + "'").ToString());
            if (count >= 1)
            {
                DataTable dt = MSSQLHelper.Query("select top 1 * from[WELMETIA_User] where(TelePhone = '" + username + "' or Email = '" + username + "') and PassWord = '" + password + "'").Tables[0];
                string name = Convert.ToString(dt.Rows[0]["UserName"]);
                int userId = Convert.ToInt32(dt.Rows[0]["UserId"]);
                int Role = Convert.ToInt32(dt.Rows[0]["Role"]);
                ThisUser.Login(name,userId, Role);
                ThisUser.LoginTime = DateTime.Now;
                ThisUser.userName = name;
                // Runs w on the UI thread because it raises TransfEvent and starts a storyboard.
                this.Dispatcher.Invoke(new login_dg(w));
                MessageBox.Show("登陆成功！欢迎您，"+ThisUser.userName+" !");
            }
            else
            {
                   MessageBox.Show("账号或密码输入错误");
            }
            }
            catch (Exception)
            {
                // 数据库无法连接等异常：提示后恢复登录按钮，可再次登录
                MessageBox.Show("出现异常！");
            }
            // Reached after success, failure and exceptions alike, so the button always comes back
            // enabled.
            Loginbtn.Dispatcher.Invoke(new login_dg(nologinstory));
            });
            th.Start();//启动线程
        }

        /// <summary>
        /// Doubles each single quote to fit inside a quoted SQL literal, so O'Neil becomes O''Neil;
        /// null passes through unchanged.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private void OpenReg(object sender, RoutedEventArgs e)
        {
            //打开注册
            Regwindow reg = new Regwindow();
            reg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            reg.Owner = this;
            // The registration dialog reports a value back, which Login_TransfEvent writes into
            // the user box.
            reg.TransfEvent += Login_TransfEvent;
            reg.ShowDialog();
        }

        private void ForgetPassword(object sender, RoutedEventArgs e)
        {
            ForgetPasWindow forget = new ForgetPasWindow();
            forget.Owner = this;
            forget.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            forget.ShowDialog();
        }

        /// <summary>
        /// 登录响应
        /// </summary>
        /// <param name="value"></param>
        private void Login_TransfEvent(string value)
        {
            user.Text = value;
        }
        #endregion
        private void w()
        {
            if (TransfEvent == null) return;
            TransfEvent(ThisUser.userName);
            this.stdEnd.Begin();
        }

        #region 多线程动画
        private delegate void login_dg();
        
        private void loginstory()
        {
            Loginbtn.Opacity = 0;
            Loginbtn.IsEnabled = false;
        }
        private void nologinstory()
        {
            Loginbtn.Opacity = 1;
            Loginbtn.IsEnabled = true;
        }

        private void MainWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            stdStart.Begin();//窗口一加载RoutedEvent，动画就显现
        }
        /// <summary>
        /// Expects Tag, when it is set, to hold a User whose phone and password prefill the form.
        /// </summary>
        private void LoginWindow_Load(object sender, EventArgs e)
        {
            if (this.Tag != null)
            {
                Flag = true;
                this.ReceivedUser = this.Tag as User;
                this.user.Text = ReceivedUser.TelePhone;
                this.password.Text = ReceivedUser.PassWord;
            }
           
        }
        #endregion
    }
}
