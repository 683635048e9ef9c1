/*
 * Registration window. The user requests an emailed six-digit code, then submits name, phone,
 * email, password and that code. regsend_Click checks the phone and email formats and starts a
 * one-second timer countdown on the send button. It then makes and mails the code on a worker
 * thread; yzm, yzmEmail and timeloss are shared between that thread and Reg. Reg checks the
 * fields, password and code, then on another thread checks for an existing phone or email and
 * inserts the user. On success TransfEvent gets the email, and the window closes when the end
 * storyboard completes.
 */
using System;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace WELMETIA.View
{
    /// <summary>
    /// Regwindow.xaml 的交互逻辑
    /// </summary>
    public partial class Regwindow : Window
    {
        /// <summary>
        /// Taken from the window resources. start plays when the window loads; end plays on close.
        /// </summary>
        Storyboard stdStart;
        Storyboard stdEnd;
        /// <summary>
        /// Replaced with a new timer each time a code is sent.
        /// </summary>
        System.Timers.Timer timer = new System.Timers.Timer(1000); //实例化Timer类，设置间隔时间为1000毫秒；   
        /// <summary>
        /// Time the current code was made; checkyzm accepts a code for 15 minutes after it.
        /// </summary>
        DateTime timeloss = DateTime.Now;
        /// <summary>
        /// Seconds left before the send button is enabled again.
        /// </summary>
        int time;

        /// <summary>
        /// Last code generated, compared with the typed code as a string.
        /// </summary>
        string yzm;
        string yzmEmail;//验证码发往的邮箱
        methods methods=new methods();

        private System.Threading.Thread sendemailthread;

        public delegate void TransfDelegate(string value);
        private delegate void login_dg();
        private delegate void reg_dg();
        /// <summary>
        /// Raised with the registered email after success. It needs a subscriber, because w invokes
        /// it directly.
        /// </summary>
        public event TransfDelegate TransfEvent;

        public Regwindow()
        {
            // Loaded is hooked before InitializeComponent, so the start storyboard plays once the
            // window is shown.
            this.Loaded += new RoutedEventHandler(MainWindow_Loaded);//Loaded完成相应委托事件
            InitializeComponent();
            stdStart = (Storyboard)this.Resources["start"];
            stdEnd = (Storyboard)this.Resources["end"];
            // The window actually closes here, after the end animation, and the countdown timer is
            // stopped first.
            stdEnd.Completed += delegate(object c, EventArgs d)
            {
                timer.Stop();
                this.Close();
            };
        }

        private void MainGrid_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void Close(object sender, RoutedEventArgs e)
        {
            // Only starts the closing animation; the Completed handler does the close.
            stdEnd.Begin();
        }

        //注册
        private void Reg(object sender, RoutedEventArgs e)
        {
            string Userval = User.Text;
            string Televal = Tele.Text;
            string Emailval = Email.Text;
            string Yzmval = Yzm.Text;
            string passwordval = password.Text;

            //首先判断输入框的内容是否符合规则
            //如果不符合则弹出警告“请将上述信息填写完整！”
            if (!(!Userval.Equals("") && !Televal.Equals("") && !Emailval.Equals("") && !passwordval.Equals("")) || Yzmval.Equals(""))
            {
                MessageBox.Show("请将上述信息填写完整!");
            }
            else
            {

                // Checks run in order: all fields filled, password format, then the code. Each
                // failure shows a message and stops.
                if (!checkpassword())
                {
                    MessageBox.Show("密码格式错误,请输入输入6-20个字母、数字、下划线");
                    return;
                }

                bool checkyzmval = checkyzm();
                if (!checkyzmval)
                {
                    return;
                }

                //判断数据库查找该手机号或邮箱是否已经被注册，如果已注册则弹出警告
                Thread dosql = new Thread(delegate ()
                {
                    try
                    {
                    // Database work runs on a new thread. Quotes in text values are doubled for
                    // the SQL literals. A count of 0 means neither the phone nor the email is
                    // already in WELMETIA_User.
                    int countuser = int.Parse(MSSQLHelper.GetSingle("select count(1) from WELMETIA_User where TelePhone = '" + Televal.Replace("'", "''") + "' or Email='" + Emailval.Replace("'", "''") + "'").ToString());

                    //如果没有查到，则将该用户的姓名、手机号、邮箱等信息注册进数据库，
                    //然后提示注册结果
                    if (countuser == 0)
                    {
                        // New accounts get Role 1. i is the number of rows affected, so 0 means
                        // nothing was inserted.
                        int i = MSSQLHelper.ExecuteSql("INSERT INTO WELMETIA_User([UserName],[TelePhone],[Email],[PassWord],[Role]) VALUES ('" + Userval.Replace("'", "''") + "', '" + Televal.Replace("'", "''") + "', '" + Emailval.Replace("'", "''") + "','" + passwordval + "',1)");
                        if (i == 0)
                        {
                            MessageBox.Show("注册失败，请重试！");
                        }
                        else
                        {
                            MessageBox.Show("注册成功！");
                            // w reads Email.Text and starts a storyboard, so it is run on the UI
                            // thread through Dispatcher.Invoke.
                            this.Dispatcher.Invoke(new login_dg(w));
                        }

                    }
                    else
                    {
                        MessageBox.Show("已存在的邮箱或手机号");
                    }
                    }
                    catch (Exception)
                    {
                        // Any failure in counting, parsing or inserting ends with this one
                        // message.
                        MessageBox.Show("出现异常！");
                    }
                });

                dosql.Start();
            }
        }

        /// <summary>
        /// Waits mm milliseconds by polling the clock and calling DispatcherHelper.DoEvents on
        /// every pass.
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

        /// <summary>
        /// Hands the email to the subscriber, then plays the closing animation.
        /// </summary>
        private void w()
        {
            this.TransfEvent(this.Email.Text);
            stdEnd.Begin();
        }

        /// <summary>
        /// Hides and disables the register button; nologinstory below restores it.
        /// </summary>
        private void loginstory()
        {
            this.regbtn.Opacity = 0;
            this.regbtn.IsEnabled = false;
        }

        private void nologinstory()
        {
            this.regbtn.Opacity = 1;
            this.regbtn.IsEnabled = true;
        }

        private void InitTimer()
        {
        }

        private void regsend_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is sent and no countdown starts unless both the phone and the email match
            // their patterns.
            bool checkval = checkteleandemail();
            if (checkval)
            {
                // Countdown starts at 60; the button shows the seconds left while it is disabled.
                time = 60;
                this.regsend.Content = time.ToString();
                regsend.IsEnabled = false;
                string emailadd = Email.Text;
                // Records where the code went, so checkyzm can reject a changed email.
                yzmEmail = emailadd;
                int interval = 1000;
                timer = new System.Timers.Timer(interval);//实例化Timer类，设置间隔时间为1000毫秒；   
                timer.AutoReset = true;//设置是执行一次（false）还是一直执行(true)；     
                timer.Enabled = true;//是否执行System.Timers.Timer.Elapsed事件；  
                // theout runs on a timer thread once every second.
                timer.Elapsed += theout;

                sendemailthread = new System.Threading.Thread(delegate ()
                {
                    string msg = "";
                    byte[] rdbytes = new byte[4];
                    using (RandomNumberGenerator rd = RandomNumberGenerator.Create())
                    {
                        rd.GetBytes(rdbytes);
                    }
                    // Four random bytes give a UInt32. Modulo 899999 gives 0 to 899998, and adding
                    // 100000 gives 100000 to 999998, always six digits. For example, 900000 gives
                    // 1, so the code is 100001.
                    yzm = (100000 + (int)(BitConverter.ToUInt32(rdbytes, 0) % 899999)).ToString();
                    // timeloss is set when the code is made on this thread, not when the button is
                    // pressed.
                    timeloss = DateTime.Now;
                    msg += "[雒盾·社交网络安全卫士]您的验证码是<B><u>" + yzm + "</u></B>,您正在注册成为新用户，有效期15分钟，感谢您的支持！";

                    // The code and timeloss are already set before sending, so they stay set even
                    // when sendingMail returns false.
                    bool sendval = methods.sendingMail(emailadd, "请查收雒盾·社交网络安全卫士验证码", msg, "");
                    if (!sendval)
                    {
                        MessageBox.Show("验证码发送失败，请稍后重试！");
                    }

                });
                sendemailthread.Start();
            }
            else
            {
                MessageBox.Show("请检查邮箱或手机号的格式是否正确！");
            }
        }

        public void theout(System.Object source, System.Timers.ElapsedEventArgs e)
        {
            // Timer callbacks run off the UI thread, so the button update goes through the
            // button's Dispatcher.
            this.regsend.Dispatcher.Invoke(new reg_dg(wwwww));
        }

        private void wwwww()
        {
            // The button shows 59 down to 0; on the tick after it shows 0, it is re-enabled and
            // the timer stops, about 61 s after sending.
            if (time == 0)
            {
                this.regsend.Content = "重发验证码";
                regsend.IsEnabled = true;
                timer.Stop();
                return;
            }
            time--;
            this.regsend.Content = time.ToString();
        }

        private bool checkteleandemail()
        {
            Regex regexTele = new Regex(@"^1(3[0-9]|4[01456879]|5[0-35-9]|6[2567]|7[0-8]|8[0-9]|9[0-35-9])\d{8}$");
            Regex regexEmail = new Regex(@"^\w+@[a-zA-Z0-9]{2,10}(?:\.[a-z]{2,4}){1,3}$");
            if (!regexTele.IsMatch(Tele.Text)
                || !regexEmail.IsMatch(Email.Text))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 密码验证,密码为6-20个字母、数字、下划线
        /// </summary>
        /// <returns></returns>
        private bool checkpassword()
        {
            // Requires the whole text to be 6 to 20 characters that .NET's \w accepts.
            Regex regexTele = new Regex(@"^(\w){6,20}$");
            if (!regexTele.IsMatch(password.Text))
            {
                return false;
            }
            return true;
        }

        private bool checkyzm()
        {
            bool checkval = false;
            // Fails once now is more than 15 minutes after timeloss. It also fails if the email
            // differs from yzmEmail or the text differs from yzm. Before any send, yzm is null, so
            // no typed code matches.
            if ((timeloss.AddMinutes(15).CompareTo(DateTime.Now)) < 0)
            {
                MessageBox.Show("验证码已失效！");
            }
            else if (Email.Text != yzmEmail)
            {
                MessageBox.Show("邮箱与接收验证码的邮箱不一致！");
            }
            else if (Yzm.Text != yzm)
            {
                MessageBox.Show("验证码错误！");
            }
            else
            {
                checkval = true;
            }
            return checkval;
        }


        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Plays the opening animation.
            stdStart.Begin();
        }
    }
}
