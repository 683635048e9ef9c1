/*
 * Opens a window that fetches the key-frame image paths for one video and shows them in a ListBox.
 * The constructor looks up the video's source by MusId and keeps its file name. It then starts a
 * background thread that shows the loading panel, posts the name through PostJsonData, waits a
 * fixed time, adds up to 100 URIs to images under lockobj, and finally swaps the loading panel for
 * the list. The start storyboard fades the window in on load, and the end storyboard fades it out
 * and closes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Timers;
using Path = System.IO.Path;
using File = System.IO.File;
using System.Data;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Data;
using System.Windows.Media.Media3D;
using System.Net.NetworkInformation;
using System.Windows.Media.Animation;

using WELMETIA.Service;
using WELMETIA.Service.UserServiceImpl;
using System.IO;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using Newtonsoft.Json;


namespace WELMETIA.View
{
    public partial class KeyFrame : Window
    {
        private delegate void login_dg();
        public void WinLoadedEvent(object sender, RoutedEventArgs e)
        {

        }

        private DateTime timeloss = DateTime.Now;
        public delegate void TransfDelegate(string value);//事件
        private methods methods = new methods();
        private Storyboard stdStart;
        private Storyboard stdEnd;

        System.Timers.Timer timer = new System.Timers.Timer(1000 * 1);
        private bool loaded = false;
        private KeyFrameService keyFrameService = new KeyFrameServiceImpl();//请求关键帧目录是实例化的类名
        /// <summary>
        /// Bound asynchronously to lbImages; since synchronization is enabled with lockobj, each
        /// change from another thread must hold that lock.
        /// </summary>
        private ObservableCollection<Uri> images = null;
        private object lockobj = new object();

        public KeyFrame(string MusId)
        {

            Loaded += MainWindow_Loaded;
            InitializeComponent();
            // 设置Storyboard
            stdStart = (Storyboard)Resources["start"];
            stdEnd = (Storyboard)Resources["end"];

            // 当淡入淡出结束的时候,关闭窗口
            this.stdEnd.Completed += (s, e) =>
            {
                timer.Stop();
                // This is the Window's own Close; the Close(sender, e) handler is the one that
                // starts the fade-out.
                Close();
            };
            loaded = true;

            images = new ObservableCollection<Uri>();
            Binding b = new Binding() { Source = images, IsAsync = true };
            lbImages.SetBinding(ItemsControl.ItemsSourceProperty, b);
            // Registers lockobj as the lock WPF takes when reading images, so the worker's adds
            // under the same lock do not race the binding.
            BindingOperations.EnableCollectionSynchronization(images,lockobj);


			string VideoName = "";
			string Source = "";
			//获得视频的总目录文件名称
			KeyFrameService keyFrameService = new KeyFrameServiceImpl();
			Source = keyFrameService.getKeyFrameSourceByMusId(MusId);
			// Keeps the text after the last '/': "a/b/c.mp4" gives "c.mp4", and a source with no
			// '/' is used whole.
			VideoName = Source.Split('/')[Source.Split('/').Length - 1];

			Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
			
			keyValuePairs.Add("VideoName", VideoName);
			string url = "http://keyframe-api.example:6066/checkVideo";

			string source_Final = "Pack://";
			string Source_Final_Final = "";
			// The slow work runs on this thread. UI changes go through Dispatcher.Invoke, and the
			// Task.Run(...).Wait() below blocks this thread, not the UI thread, until the URIs are
			// added.
			Thread procholder = new Thread(new ThreadStart(delegate ()
			{
				//显示加载动画
				loadimg.Dispatcher.Invoke(new Action(Loadgif));
				// 指向后台post方法，参数为keyValuePairs，返回的是关键帧list
				List<string> keyFrameList = PostJsonData(url, keyValuePairs);

                // Fixed pause after the request, 8 s for default.mp4 and 12 s otherwise, while the
                // loading panel stays up.
                if (VideoName == "default.mp4")
                    Thread.Sleep(8000);
                else
                    Thread.Sleep(12000);
                Task.Run(() =>
                    {
                        lock (lockobj)
                        {
                            // An empty list, which PostJsonData also returns after an early error,
                            // shows a message and adds nothing. The loading panel is still hidden
                            // afterwards, because the return only leaves the task.
                            if (keyFrameList.Count < 1)
                            {
                                MessageBox.Show("该视频目前没有关键帧！");
                                return;
                            }

                            // At most 100 frames are added, in the order received.
                            for (int i = 0; i < Math.Min(keyFrameList.Count, 100); i++)
                            {
                                string Now_FilePath_Newest = "";
								Now_FilePath_Newest = keyFrameList[i].Replace("/",",").Replace("\\",",,");

                                //直接赋值
                                Source_Final_Final = source_Final + Now_FilePath_Newest;
                                //生成文件名，将文件保存到images
                                Uri myUri = new Uri(Source_Final_Final, UriKind.Absolute);
                                images.Add(myUri);

                            }
                        }
                    }).Wait();
                //隐藏加载动画，显示关键帧
                loadimg.Dispatcher.Invoke(new Action(noLoadgif));
			}));
			procholder.Start();


            //最小化
            btnMin.Click += (s, e) =>
            {
                this.WindowState = WindowState.Minimized;
            };
            //窗口最大化
            btnMax.Click += (s, e) =>
            {
                if (this.WindowState == WindowState.Maximized)
                {
                    this.WindowState = WindowState.Normal;
                }
                else
                {
                    this.WindowState = WindowState.Maximized;
                }
            };
            //关闭
            btnClose.Click += (s, e) =>
            {
                // Closes at once, skipping the fade-out that the Close(sender, e) handler plays.
                Close();
            };
            // Dragging starts when the pointer leaves the zone with the left button still held.
            ColorZone.MouseLeave += (s, e) =>
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    DragMove();
                }
            };
        }

        //loadimg是播放gif的StackPanel的名字
        //backimg是背景的StackPanel的名字
        //lbImages是展现关键帧的ListBox的名字
        private void Loadgif()
        {
            lbImages.Visibility = Visibility.Collapsed;//关键帧列表不可见
            backimg.Visibility = Visibility.Visible;//背景可见
            loadimg.Visibility = Visibility.Visible;//动画播放
        }

        private void noLoadgif()
        {
            backimg.Visibility = Visibility.Collapsed;
            loadimg.Visibility = Visibility.Collapsed;
            lbImages.Visibility = Visibility.Visible;
        }

        //增加开始视频加载动画
        public delegate void loadgif();
		
		/// <summary>
		/// Sends pairs as a JSON object, for example {"VideoName":"c.mp4"}, in a POST with a 200000
		/// ms timeout. It parses the reply as an object and reads its "value" array as strings. Any
		/// exception, including a missing "value", is caught and its message shown, and the paths
		/// collected so far are returned.
		/// </summary>
		private List<string> PostJsonData(string url,Dictionary<string,string> pairs)
        {
            string strReturn = string.Empty;//服务端返回错误信息
            List<string> FilePathList = new List<string>();//字符串
            try
            {
				//创建请求
				HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Timeout = 200000;//指定请求超时时间，当超过200000ms会结束并引发异常
                req.Method = "POST";
                req.KeepAlive = true;//设置连接保持活动
                req.Headers.Add("Authorization", "token");
                req.ContentType = "application/json";//指定内容类型
                string data = Newtonsoft.Json.JsonConvert.SerializeObject(pairs);//序列化
                var body = Encoding.UTF8.GetBytes(data);//转码
                using (var stream = req.GetRequestStream())
                    stream.Write(body, 0, body.Length);//写入请求流

                // GetResponse throws a WebException for an error status, so such replies also end
                // in the catch.
                HttpWebResponse response = (HttpWebResponse)req.GetResponse();//获取请求响应
                string responseStr = "";

                using (StreamReader sr =new StreamReader(response.GetResponseStream(),Encoding.GetEncoding("utf-8")))
                {
                    responseStr = sr.ReadToEnd();
                    sr.Close();
                    sr.Dispose();
                }

                JObject jo = JObject.Parse(responseStr);
                JToken jt = jo["value"];
                //假如传的是字符串，保存到对象里面
                var ResutAfter = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(jt.ToString());
                for (int i=0 ;i < ResutAfter.Count; i++)
                {   FilePathList.Add(ResutAfter[i].ToString() );
                 }
            }
            catch (Exception ex)
            {
                strReturn += ex.Message;


            }
			//出错时弹出包含异常信息的字符串
			if (strReturn != string.Empty) MessageBox.Show(strReturn);
            return FilePathList;
        }

        private void MainGrid_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        #region 事件

        //关闭
        private void Close(object sender, RoutedEventArgs e)
        {
            // Only starts the fade-out; the window closes from the storyboard's Completed handler.
            this.stdEnd.Begin();
            
        }
        /// <summary>
        /// Pumps DispatcherHelper.DoEvents in a loop until mm milliseconds have passed.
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
        private void w()
        {
            this.stdEnd.Begin();
        }
        #region 多线程动画
        private void MainWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            stdStart.Begin();//窗口一加载RoutedEvent，动画就显现
        }
        #endregion
    }
}
