/*
 * Converts a bound Uri into a BitmapImage for the key-frame list, decoding it at 250 pixels high
 * to limit memory use; ConvertBack always returns null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;

namespace WELMETIA.View
{
    // 以下类是和XAML中的ListBox绑定(在XAML中指定Convert)
    public sealed class UriToBitmapConverter : IValueConverter//支持绑定
    {
        //把绑定的属性转为控件原有的能显示的内容
        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // 转换Uri为位图(图片太大的话WPF里显示会出问题)

            Uri uri = (Uri)value;
           
            BitmapImage img = new BitmapImage();
            // With only the height set, the width is scaled to keep the aspect ratio.
            img.DecodePixelHeight = 250;//解码像素高度
            //解压缩上下文降低了图像的内存需求

            img.BeginInit();//开始初始化
            img.CreateOptions = BitmapCreateOptions.DelayCreation;//需要时才创建
            // OnLoad reads all image data at load time, so the source is not held open afterwards.
            img.CacheOption = BitmapCacheOption.OnLoad;//加载时缓存全部图片数据

            img.UriSource = uri;//图片来源
            img.EndInit();

            return img;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

    }
}
