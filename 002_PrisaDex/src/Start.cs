using melmeRex;
using PrisaDex.Entity;
using System.Windows;

namespace PrisaDex
{
    public class Start : Window
    {
        public Microsoft.Web.WebView2.Wpf.WebView2 webView;
        public PathInfo pathInfo = new PathInfo();
        public Kehu51Socket kehu51Socket;
        public void JumpToMain() { throw new System.NotImplementedException(); }
    }
}
