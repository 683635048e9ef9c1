/*
 * A window for setting a new password for a user passed in through Tag. When the window loads,
 * ChangePasWindow_Load copies Tag into ReceivedUser and shows that user's phone and email, and
 * then the "start" storyboard plays. UpdatePas runs CheckPas, writes the new password onto
 * ReceivedUser and saves it through UserServiceImpl.Update. If the save succeeds, both the owner's
 * window and this window close. The close button plays the "end" storyboard, and the window only
 * closes when that storyboard completes.
 */
using System;
using System.Net.Sockets;
using System.Net.Mail;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Threading;
using WELMETIA.Service.UserServiceImpl;
using WELMETIA.Service;
using System.Timers;

namespace WELMETIA.View
{
    /// <summary>
    /// ChangePasWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ChangePasWindow : Window
    {     
        private Storyboard stdStart;
        private Storyboard stdEnd;
        private DateTime timeloss = DateTime.Now;
        private int time;
        private string yzm;
        private methods methods = new methods();
        private Thread sendemailthread;
        private System.Timers.Timer timer = new System.Timers.Timer(1000);//实例化Timer类，设置间隔时间为1秒；  
        private bool UserFlag;
        private bool EmailFlag;

        public User ReceivedUser { get; set; }

        public ChangePasWindow()
        {
            UserFlag = false;
            EmailFlag = false;
            // Both handlers are added to Loaded in this order, so ReceivedUser is read from Tag
            // before the opening animation starts.
            this.Loaded += new RoutedEventHandler(ChangePasWindow_Load);
            this.Loaded += new RoutedEventHandler(MainWindow_Loaded);
            InitializeComponent();
            // These storyboards are looked up after InitializeComponent because that call is what
            // fills Resources.
            stdStart = (Storyboard)Resources["start"];
            stdEnd = (Storyboard)Resources["end"];
            // Inside this lambda, Close() is the window's own parameterless Close, not the
            // Close(object, RoutedEventArgs) button handler, so the window shuts only after the
            // exit animation has finished.
            stdEnd.Completed +=
                (c, d) =>
                {
                    timer.Stop();
                    Close();

                };
        }

        private void MainGrid_MouseMove(object sender, MouseEventArgs e)//界面滚动
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
        /// <summary>
        /// The click only starts the exit storyboard, and its Completed handler does the actual
        /// closing.
        /// </summary>
        private void Close(object sender, RoutedEventArgs e)
        {

            stdEnd.Begin();
        }

        public delegate void TransfDelegate(User user);


        private delegate void login_dg();
        private delegate void reg_dg();

        public User New_User;
        private void UpdatePas(object sender, RoutedEventArgs e)
        {

            if (CheckPas())//更新数据
            {
                New_User = new User();
                // Tag is cast with as, so User is a reference type; New_User and ReceivedUser
                // point to the same object, and setting PassWord changes ReceivedUser itself.
                New_User = ReceivedUser;
                New_User.PassWord = NewPas.Text;
                UserService us = new UserServiceImpl();
                // Any result above zero counts as a successful update, and zero or a negative
                // value shows the failure message.
                int i = us.Update(New_User);
                if (i > 0)
                {
                    MessageBox.Show("密码修改成功！");
                    // GetWindow returns the window that holds Owner, so a successful change closes
                    // the owning window as well as this one.
                    Window window = Window.GetWindow(this.Owner);
                    window.Close();
                    Close();
                }
                else
                {
                    MessageBox.Show("密码修改失败！");
                }
            }
        }


        //窗口显示动画
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            stdStart.Begin();
        }




        /// <summary>
        /// 检查注册所输入的密码和确认密码是否相同，返回真则相同，返回假则不同
        /// </summary>
        /// <returns>相同为真，不同为假</returns>
        private bool CheckPas()
        {
            // The new password must not be empty, and both boxes must be under 20 characters, so
            // the longest accepted password is 19 characters.
            if (this.NewPas.Text == "")
            {
                MessageBox.Show("警告：密码不能为空！");
                return false;
            }
            // Either box at 20 or more characters is rejected before the two are compared.
            if (this.NewPas.Text.Length >= 20 || !(this.RepeatNewPas.Text.Length < 20))
            {
                MessageBox.Show("警告：密码长度不能超过20位！");
                return false;
            }
            if (this.NewPas.Text != this.RepeatNewPas.Text)
            {
                RepeatNewPasLostFocusText.Text = "";//清除错误提示，准备再次提示错误
                RepeatNewPasLostFocusText.Visibility = Visibility.Visible;
                RepeatNewPasLostFocusText.Text = "两次密码输入不一致！请重新输入";
                RepeatNewPas.Focus();
                return false;
            }

            return true;
        }

        private void ChangePasWindow_Load(object sender, EventArgs e)
        {
            // If Tag is null, ReceivedUser keeps whatever value it had, and the phone/email text
            // is left as it is.
            if (Tag != null)
            {
                ReceivedUser = this.Tag as User;
                this.User_Forget.Text = ReceivedUser.TelePhone+ "/" +ReceivedUser.Email;
            }
        }
    }
}  
