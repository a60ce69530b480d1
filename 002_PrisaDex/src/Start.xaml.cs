/*
 * Main window: it hosts the WebView2 page, exposes the JsManage object to its script, holds the
 * shared save paths and gateway socket, and begins the gateway connection in the background. The
 * page is loaded first, login is checked once after the first navigation completes, and JumpToMain
 * moves on to the main page after login or binding.
 */
using melmeRex;
using Microsoft.Web.WebView2.Core;
using PrisaDex.Entity;
using System.Threading.Tasks;
using System.Windows;

namespace PrisaDex
{
    /// <summary>
    /// Start.xaml 的交互逻辑
    /// </summary>
    public partial class Start : Window
    {
        /// <summary>
        /// 文件保存路径
        /// </summary>
        public PathInfo pathInfo = new PathInfo();

        /// <summary>
        /// 网关连接
        /// </summary>
        public Kehu51Socket kehu51Socket;

        /// <summary>
        /// 页面调用的方法，页面中为 chrome.webview.hostObjects.jsManage
        /// </summary>
        private JsManage jsManage;

        public Start()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 加载页面并连接网关
        /// </summary>
        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Created before the WebView is ready so the host object exists when it is registered.
            jsManage = new JsManage(this);
            await webView.EnsureCoreWebView2Async();
            // Registered before Navigate so the first page can already reach jsManage from script.
            webView.CoreWebView2.AddHostObjectToScript("jsManage", jsManage);
            webView.CoreWebView2.NavigationCompleted += WebView_NavigationCompleted;
            webView.CoreWebView2.Navigate(Constant.LoginUrl);
            //连接网关可能一直重试，不放在界面线程
            Task.Factory.StartNew(() => SocketHelper.getInstance(this).iniKehu51Socket(), TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// 页面首次加载完成后检查登录
        /// </summary>
        private void WebView_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            // Unsubscribed at once so later navigations, such as the move to the main page, do not
            // run the login check again.
            webView.CoreWebView2.NavigationCompleted -= WebView_NavigationCompleted;
            jsManage.CheckLogin();
        }

        /// <summary>
        /// 登录或绑定成功后进入主界面
        /// </summary>
        public void JumpToMain()
        {
            jsManage.InitNew();
        }
    }
}
