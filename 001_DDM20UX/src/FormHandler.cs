/*
 * Holds the app's shared window state: the full and basic UI windows, splash forms, page flags and
 * the page last opened. The single instance is created on first GetInstance call, which then loads
 * the saved page, sub-page and monitor info from the registry. Window creation and renewal run
 * under one static lock. GetCurrentShowWindow chooses which open window to treat as current,
 * falling back to the full UI window.
 */
using DorreTia;
using DorreTia.Monitor;
using DorreTia.Utility;
using DDM2._0_UX.ViewPage.NetworkKVM;
using ModernWpf.Controls;
using ModernWpf.Controls.Primitives;
using System;
using System.Windows;

namespace DDM2._0_UX
{
    public class FormHandler
    {
        private static object locker = new object();
        private static FormHandler INSTANCE = null;
        public BasicUI BasicUIForm { get; private set; }
        public MainMenu FullUIForm { get; private set; }

        /// <summary>
        /// None is an alias of Hide, both 0.
        /// </summary>
        public enum SplashUI : byte { Hide, None = Hide, Basic, Full };
        public bool BasicShow = false;
        public bool FullShow = false;
        //目前是否再使用雙色Virtual Desktop
        public static int VirtualDesktopIndex = 0;
        public bool APPVisable = false;
        public SplashUI SplashVisable = SplashUI.Hide;
        public NetworkKvmShowPinPage NetworkKvmShowPinPage;
        public bool NavigationWindowShow = false;
        public string curPage = "";
        public bool BasicUIClose = false;
        public ViewPage.Splash.SplashBasic SplashBasicForm = new ViewPage.Splash.SplashBasic();
        public ViewPage.Splash.SplashFull SplashFullForm = new ViewPage.Splash.SplashFull();
        public bool keyIsDown = false;//快速鍵是否按下
        public string lastTabPageType = "";
        public string curPageType = "";//保存目前開啟首頁的頁面
        public int curSubPage = 0; //當目前開啟首頁於"EasyArrange"頁面時，保存目前頁面位於Bulit-In頁面或者是自訂義頁面的index
        public bool bSwitchPage = false;//是否由螢幕UI切換頁面
        public string LastUsedMonitorInfo = "";
        /// <summary>
        /// 取得檢視控制項的實體
        /// </summary>
        /// <returns></returns>
        public static FormHandler GetInstance()
        {
            // No locking here; GetcurPageType calls GetInstance again, which works because
            // INSTANCE is assigned before that call.
            if (INSTANCE == null)
            {
                Logger.LogLine(LogLevel.INFO, "New FormHandler");
                INSTANCE = new FormHandler();
                GetcurPageType();
            }

            return INSTANCE;
        }

        public void CreateMainMenu()
        {
            lock (locker)
            {
                if (FullUIForm == null)
                    FullUIForm = new MainMenu();

            }
        }

        public void CreateBasicUI()
        {
            lock(locker)
            {
                if (BasicUIForm == null)
                    BasicUIForm = new BasicUI();
            }
        }

        /// <summary>
        /// BasicUIForm must already exist (see CreateBasicUI). BasicUIClose is true only while
        /// Close runs, so code reacting to that close can tell it came from this renewal.
        /// </summary>
        public void RenewBasicUI()
        {
            lock (locker)
            {
                BasicUIClose = true;
                BasicUIForm.Close();
                BasicUIClose = false;
                BasicUIForm = new BasicUI();

            }
        }


        public void DisableSplashAutoShow()
        {
            GetInstance().SplashBasicForm.AutoShowUI = false;
            GetInstance().SplashFullForm.AutoShowUI = false;
        }

        /// <summary>
        /// Scans open windows from last to first and takes the first one not excluded by name.
        /// BasicUI is skipped only when curPage is "Basic" and MainMenu only when it is "Full";
        /// expEASave is always taken. With windows [BasicUI, CustomWindow] and curPage "Full",
        /// CustomWindow is skipped and BasicUI is returned. With no match, FullUIForm is returned.
        /// </summary>
        public Window GetCurrentShowWindow()
        {
            Window currentShowWindow = FullUIForm;
            if (Application.Current != null && Application.Current.Windows.Count > 0)
            {
                for (int i = Application.Current.Windows.Count - 1; i >= 0; i--)
                {
                    var tmp = Application.Current.Windows[i].GetType().Name;
                    if ((!(tmp.Equals("CustomWindow") || tmp.Equals("NavigationWindowTmp") || tmp.Equals("CustomWindowRepositionScreen") || (tmp.Equals("BasicUI") && GetInstance().curPage == "Basic") || (tmp.Equals("MainMenu") && GetInstance().curPage == "Full")))|| tmp.Equals("expEASave"))
                    {
                        currentShowWindow = Application.Current.Windows[i];
                        break;
                    }
                }
            }
            return currentShowWindow;
        }

        /// <summary>
        /// Reads three values under DDMSettings, defaulting to "EasyArrange" and 0. A value of the
        /// wrong type throws on cast; the exception is logged, and fields read before it keep their
        /// new values. LastUsedMonitorInfo stays empty unless the stored value passes
        /// isVaildSerialNumberAndServiceTag.
        /// </summary>
        private static void GetcurPageType()
        {
            try
            {
                string path = "DDMSettings\\";
                object result = RegistryHandler.ReadRegistry(path, "LastPageName");
                if (result != null)
                    GetInstance().curPageType = (string)result;
                else
                    GetInstance().curPageType = "EasyArrange";

                result = RegistryHandler.ReadRegistry(path, "LastSubPage");
                if (result != null)
                    GetInstance().curSubPage = (int)result;
                else
                    GetInstance().curSubPage = 0;

                result = RegistryHandler.ReadRegistry(path, "LastUsedMonitorInfo");
                if (result != null && RegistryHandler.isVaildSerialNumberAndServiceTag(result))
                    GetInstance().LastUsedMonitorInfo = (string)result;
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.INFO, "[GetcurPageType]error:" + e.Message);
            }
        }
    }

    /// <summary>
    /// Property bag for a view entry; tips start Collapsed with empty menu text.
    /// </summary>
    public class Viewinfo_
    {
        public string name { get; set; }
        public string gname { get; set; }
        public string image { get; set; }
        public System.Windows.Media.SolidColorBrush color { get; set; }
        public System.Windows.Visibility TipsVisibility { get; set; } = System.Windows.Visibility.Collapsed;
        public bool LimitedSW { get; set; }
        public string TipsMainMenu { get; set; } = "";
    }


}
