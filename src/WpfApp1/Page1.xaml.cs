/*
 * Builds a page whose list box is bound to an observable collection seeded with two entries; each
 * LVData holds a display name, a picture address and a url.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Web;
using WELMETIA;

namespace WpfApp1
{
    /// <summary>
    /// Page1.xaml 的交互逻辑
    /// </summary>
    public partial class Page1 : Page
    {
        private ObservableCollection<LVData> LVDatas = new ObservableCollection<LVData>();
        
        public Page1()
        {
            InitializeComponent();
            LVDatas.Add(new LVData { Name = "图ª?片?1", Pic = "http://www.imagehost.example/NewWeb/img/Achievement.jpg" });
            LVDatas.Add(new LVData { Name = "图ª?片?2", Pic = "http://www.google.com/intl/en_ALL/images/logo.gif" });
            // Because the source is an ObservableCollection, later Add or Remove calls on LVDatas
            // update AppListBox without resetting ItemsSource.
            AppListBox.ItemsSource = LVDatas;
        }
    }
    public class LVData
    {
        public string Name { get; set; }
        public string Pic { get; set; }
        public string url { get; set; }
    }
}
