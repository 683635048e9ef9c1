/*
 * Drives a password-recovery dialog. On losing focus, the user field is looked up in WELMETIA_User
 * by phone or email, and the email field is then checked to belong to that same account. Only
 * after both pass can a six-digit code be mailed from a background thread, while a one-second
 * timer counts the resend button down from 60. On submit, the code is checked against the user and
 * email it was sent for and against a 15-minute window, and a ChangePasWindow is then shown with
 * the account looked up by the user text. UserFlag, EmailFlag, checkedUser/checkedEmail and
 * yzmUser/yzmEmail carry state between these steps, so the focus handlers must run before the send
 * and submit buttons accept input.
 */
using System;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using WELMETIA.Service;
using WELMETIA.Service.UserServiceImpl;

namespace WELMETIA.View
{
    /// <summary>
    /// ForgetPasWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ForgetPasWindow : Window
    {
        /// <summary>
        /// stdStart plays when the window loads; stdEnd plays before closing, and its Completed
        /// handler performs the actual Close.
        /// </summary>
        Storyboard stdStart, stdEnd;

        /// <summary>
        /// Replaced by a fresh timer on each send; this first instance is the one stdEnd's
        /// Completed handler stops if no code was ever sent.
        /// </summary>
        private System.Timers.Timer timer = new System.Timers.Timer(1000);   //实例化Timer类，设置间隔时间为1000毫秒（1s）
        private methods methods = new methods();
        public delegate void TransfDelegate(string value);
        public event TransfDelegate TransfEvent;

        /// <summary>
        /// Seconds left before a resend is allowed; set to 60 on send and lowered once per tick by
        /// wwwww.
        /// </summary>
        private int time;
        /// <summary>
        /// The last code generated, written by the sending thread and compared with Yzm.Text in
        /// checkyzm.
        /// </summary>
        private string yzm;
        /// <summary>
        /// User and email that passed EmailLostFocus; YzmSend_Click refuses to send if either field
        /// has changed since.
        /// </summary>
        private string checkedUser, checkedEmail;
        /// <summary>
        /// User and email captured when the code was sent, so the code is rejected if the fields
        /// differ at submit time.
        /// </summary>
        private string yzmUser, yzmEmail;
        /// <summary>
        /// Time the current code was generated; it starts at construction and is reset on the
        /// sending thread for each new code.
        /// </summary>
        private DateTime timeloss = DateTime.Now;
        private Thread sendemailthread;

        public ForgetPasWindow()
        {
            UserFlag = false;
            EmailFlag = false;
            this.Loaded += MainWindow_Loaded;
            // The storyboards come from the XAML resources, so they can only be read after
            // InitializeComponent.
            InitializeComponent();
            stdStart = (Storyboard)Resources["start"];
            stdEnd = (Storyboard)Resources["end"];
            // Stopping the timer here ends the countdown callbacks once the window closes.
            stdEnd.Completed += (c, d) => { timer.Stop(); Close(); };
        }

        /// <summary>
        /// 鼠标移动
        /// </summary>
        private void MainGrid_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove requires the left button to be down, hence the check.
                DragMove();
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        private void Close(object sender, RoutedEventArgs e)
        {
            // Only starts the fade-out; the window closes when the storyboard completes.
            stdEnd.Begin();
        }

        /// <summary>
        /// Waits mm milliseconds by spinning in a loop that keeps calling
        /// DispatcherHelper.DoEvents; for example, Delay(180) returns once 180 ms have passed since
        /// the call.
        /// </summary>
        public static void Delay(int mm)
        {
            DateTime current = DateTime.Now;
            while (current.AddMilliseconds(mm) > DateTime.Now)
            {
                DispatcherHelper.DoEvents();
            }
        }

        private void w()
        {
            //登录成功启用登陆委托
            TransfEvent(Email.Text);
            stdEnd.Begin();
        }

        private delegate void login_dg();
        private delegate void reg_dg();

        /// <summary>
        /// Both start false in the constructor; UserLostFocus sets UserFlag, EmailLostFocus sets
        /// EmailFlag, and FindPas needs both true.
        /// </summary>
        private bool UserFlag,EmailFlag;

        #region 登录故事
        /// <summary>
        /// Hides and disables regbtn; nologinstory below restores both.
        /// </summary>
        private void loginstory()
        {
            regbtn.Opacity = 0;
            regbtn.IsEnabled = false;
        }
        #endregion

        #region 非登录故事
        private void nologinstory()
        {
            regbtn.Opacity = 1;
            regbtn.IsEnabled = true;
        }
        #endregion

        /// <summary>
        /// 初始化
        /// </summary>
        private void InitTimer()
        {
        }

        /// <summary>
        /// 回调函数
        /// </summary>
        public void theout(object source, System.Timers.ElapsedEventArgs e)
        {
            // Elapsed is raised off the UI thread, so the button update is passed to the UI thread
            // through the button's Dispatcher.
            regsend.Dispatcher.Invoke(new reg_dg(wwwww), new object[] { });
        }

        private void wwwww()
        {
            // At zero the countdown ends: the button is re-enabled for resending and the timer
            // stops. Otherwise time 60 becomes 59 and is shown on the button.
            if (time == 0)
            {
                regsend.Content = "重发验证码";
                regsend.IsEnabled = true;
                timer.Stop();
            }
            else
            {
                time = time - 1;
                regsend.Content = time.ToString();
            }
        }

        private bool checkteleandemail()
        {
            Regex reTele = new Regex(@"^1(3[0-9]|4[01456879]|5[0-35-9]|6[2567]|7[0-8]|8[0-9]|9[0-35-9])\d{8}$");
            Regex reEmail = new Regex(@"^\w+@[a-zA-Z0-9]{2,10}(?:\.[a-z]{2,4}){1,3}$");
            return true;
        }

        /// <summary>
        /// 判断邮箱格式是否正确
        /// </summary>
        private bool CheckEmail()
        {
            Regex reEmail = new Regex(@"^\w+@[a-zA-Z0-9]{2,10}(?:\.[a-z]{2,4}){1,3}$");
            if (reEmail.IsMatch(Email.Text))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            stdStart.Begin();
        }

        /// <summary>
        /// 判断用户名是否存在
        /// </summary>
        private void UserLostFocus(object sender, RoutedEventArgs e)
        {
            // Empty input, or input of 30 or more characters, is rejected before any database
            // query, and focus returns to the field.
            if (this.User.Text == "")//判断用户名是否为空
            {
                UserLostFocusText.Visibility = Visibility.Visible;
                UserLostFocusText.Text = "用户名不能为空！请重新输入！";
                this.User.Focus();
                return;
            }
            else if (this.User.Text.Length >= 30)
            {
                UserLostFocusText.Visibility = Visibility.Visible;
                UserLostFocusText.Text = "用户名长度过长！请重新输入！";
                this.User.Focus();
                return;
            }
            else
            {
                // The same text is bound to both parameters, so the user may be identified by
                // phone or by email.
                string sql = "select * from WELMETIA_User where (TelePhone= @TelePhone or  Email= @Email)";
                try
                {
                    using (SqlConnection conn = new SqlConnection(MSSQLHelper.connectionString))
                    {
                        conn.Open();
                        SqlParameter prt = new SqlParameter("TelePhone", this.User.Text);
                        SqlParameter prt1 = new SqlParameter("Email", this.User.Text);
                        SqlCommand cmd = new SqlCommand(sql, conn);
                        cmd.Parameters.Add(prt);
                        cmd.Parameters.Add(prt1);
                        SqlDataReader reader = cmd.ExecuteReader();
                        int i = 0;
                        // The loop only counts rows; any returned row makes i positive, which is
                        // all the following test needs.
                        for (; reader.Read(); i++) { ++i; }
                        reader.Close();
                        if (i >= 1)
                        {
                            UserLostFocusText.Text = "";
                            UserLostFocusText.Visibility = Visibility.Hidden;
                            UserFlag = true;
                            return;
                        }
                        else
                        {
                            UserFlag = false;
                            UserLostFocusText.Visibility = Visibility.Visible;
                            UserLostFocusText.Text = "该用户名不存在！请重新输入";
                            this.User.Focus();
                        }
                    }
                }
                catch
                {
                    // Any exception, including a connection failure, leaves UserFlag false so the
                    // later steps stay blocked.
                    UserFlag = false;
                    MessageBox.Show("出现异常！");
                }
            }
        }

        /// <summary>
        /// 判断对应的用户与邮箱是否一致，且邮箱格式正确
        /// </summary>
        private void EmailLostFocus(object sender, RoutedEventArgs e)
        {
            // The email check is skipped until the user check has passed.
            if (UserFlag == false)
                return;
            if (Email.Text == "")
            {
                EmailLostFocusText.Visibility = Visibility.Visible;
                EmailLostFocusText.Text = "Email不能为空！请重新输入！";
            }
            else
            {
                if (CheckEmail() == false)
                {
                    EmailLostFocusText.Visibility = Visibility.Visible;
                    EmailLostFocusText.Text = "Email格式不正确！请重新输入！";
                    EmailFlag = false;
                }
                else
                {
                    // Matches only a row whose Email equals the entered email and whose Email or
                    // TelePhone equals the entered user, tying the email to that account.
                    string sql = "select * from WELMETIA_User where (Email= @Email and (Email= @User or TelePhone= @User))";
                    try
                    {
                        using (SqlConnection conn = new SqlConnection(MSSQLHelper.connectionString))
                        {
                            conn.Open();
                            SqlCommand cmd = new SqlCommand(sql, conn);
                            cmd.Parameters.Add(new SqlParameter("Email", Email.Text));
                            cmd.Parameters.Add(new SqlParameter("User", User.Text));
                            SqlDataReader reader = cmd.ExecuteReader();
                            int i = 0;
                            for (; reader.Read(); i++) { ++i; }
                            reader.Close();
                            if (i >= 1)
                            {
                                EmailLostFocusText.Visibility = Visibility.Hidden;
                                // Snapshot of the verified pair; YzmSend_Click compares against it
                                // before sending.
                                checkedUser = User.Text;
                                checkedEmail = Email.Text;
                                EmailFlag = true;
                                return;
                            }
                            else
                            {
                                EmailLostFocusText.Visibility = Visibility.Visible;
                                EmailLostFocusText.Text = "注册邮箱与用户名不匹配！请重新输入";
                                EmailFlag = false;
                                Email.Focus();
                            }
                        }
                    }
                    catch
                    {
                        MessageBox.Show("出现异常！");
                        EmailFlag = false;
                    }
                }
            }
        }

        /// <summary>
        /// 检测验证码是否正确，是否过期
        /// </summary>
        private bool checkyzm()
        {
            bool f = false;
            // The code has expired once more than 15 minutes have passed since timeloss; for
            // example, a code generated 16 minutes ago is rejected.
            if (timeloss.AddMinutes(15).CompareTo(DateTime.Now) < 0)
            {
                MessageBox.Show("验证码已失效！");
            }
            else if (User.Text != yzmUser || Email.Text != yzmEmail)
            {
                MessageBox.Show("输入信息不正确！请重试");
            }
            else if (Yzm.Text != yzm)
            {
                Yzm.Text = "";
                Yzm.Focus();
                MessageBox.Show("验证码错误！");
            }
            else
            {
                f = true;
            }
            return f;
        }

        /// <summary>
        /// 点击发送验证码
        /// </summary>
        private void YzmSend_Click(object sender, RoutedEventArgs e)
        {
            // Sending needs a passed email check and unchanged fields, so a code is only mailed to
            // an address already matched to the account.
            if (EmailFlag == false || User.Text != checkedUser || Email.Text != checkedEmail)
                return;
            // The button stays disabled during the 60-second countdown that theout and wwwww
            // drive.
            time = 60;
            regsend.Content = time.ToString();
            regsend.IsEnabled = false;

            string emailadd = Email.Text;
            yzmUser = User.Text;
            yzmEmail = emailadd;

            //初始化定时器
            var timeSpan = 1000;
            // A new timer is made for each send, and the field now points at it, so stdEnd's
            // Completed handler stops the latest one.
            timer = new System.Timers.Timer(timeSpan);
            //是否执行System.Timers.Timer.Elapsed事件
            timer.AutoReset = true;
            //是否触发Elapsed事件
            timer.Enabled = true;
            //执行回调函数
            timer.Elapsed += new System.Timers.ElapsedEventHandler(theout);

            //验证码
            sendemailthread = new Thread(() =>
            {
                string doing = "";
                doing += "[lansator·社交网络安全卫士]您的验证码是<B><u>";
                byte[] bytes = new byte[4];
                using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                {
                    rng.GetBytes(bytes);
                }
                // Four random bytes are read as an unsigned integer, reduced modulo 899999 and
                // offset by 100000, giving a code from 100000 to 999998. For example, a value of
                // 1000000 leaves 100001, which becomes 200001.
                yzm = (100000 + (int)(BitConverter.ToUInt32(bytes, 0) % 899999)).ToString();
                // The 15-minute window starts when the code is created, not when the mail is
                // delivered.
                timeloss = DateTime.Now;
                doing += yzm + "</u></B>,您正在找回密码，有效期15分钟，感谢您的支持！";

                // Uses the address captured before the thread started, not the live text box.
                bool payres = methods.sendingMail(emailadd, "请查收雒盾·社交网络安全卫士验证码", doing, "");
                if (!payres)
                {
                    MessageBox.Show("验证码发送失败，请稍后重试！");
                }
            }
           );
            sendemailthread.Start();
        }

        /// <summary>
        /// 内容填写无误后通过登录按钮完成找回密码
        /// </summary>
        private void FindPas(object sender, RoutedEventArgs e)
        {
            //判断用户名，邮箱，验证码是否填写
            string username = User.Text;
            string email = Email.Text;
            // This local yzm holds the typed text and hides the field of the same name; checkyzm
            // reads the field.
            string yzm = Yzm.Text;
            if (username.Equals("") || email.Equals("") || yzm.Equals(""))
            {
                MessageBox.Show("请将上述信息填写完整!");
                return;
            }
            // Both focus checks must have succeeded for the current input.
            if (EmailFlag == false || UserFlag == false)
            {
                MessageBox.Show("输入信息不正确！请重试");
                return;
            }
            else
            {
                //判断验证码是否正确，是否已失效
                bool value = checkyzm();
                if (value == false)
                {
                    //焦点回归验证码
                    Yzm.Focus();
                    return;
                }
                else
                {
                    //进行业务层判断
                    UserService us = new UserServiceImpl();
                    ChangePasWindow cpw = new ChangePasWindow();
                    cpw.Owner = this;
                    // The account found by the user text is handed to ChangePasWindow through Tag;
                    // ShowDialog blocks until that window closes.
                    cpw.Tag = us.getUserByTelOrEmail(username);
                    cpw.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    cpw.ShowDialog();
                    return;
                }
            }
        }
    }
}
