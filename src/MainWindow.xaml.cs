/*
 * Runs a WPF window that talks to a laser controller over one serial port using hex-coded request
 * frames. It shows the values read back and writes edited values and switch states to the device.
 * Every transfer goes through SerialPortRead, which sends a frame carrying a CreateCheck checksum,
 * waits briefly for a reply beginning with 5A A5, and returns that reply as spaced hex text.
 * Callers retry up to checkTimes times and parse fixed byte offsets. Connecting reads the
 * parameter groups in a fixed order; the first sets the scale factors that later reads and
 * GetSendData use, then isReadComValueOK lets the one-second clock tick start polling. All of this
 * runs on the UI thread, and DoEvents inside each wait lets clicks and ticks run in the middle of
 * a transfer, which the lock and the transfer counter account for.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;


using System.IO.Ports;
using System.Windows.Threading;
using System.Threading;
using Microsoft.Win32;

namespace LaserSettingSystem
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {


        /// <summary>
        /// Scale factors for LD1, LD2 and LD3 values. A type 1 read sets each one to its
        /// maximum-current raw value divided by 255. Type 2 and 3 reads multiply raw bytes by them,
        /// and GetSendData divides by them. They start at 1, so values pass through unscaled until
        /// that read has run.
        /// </summary>
        private double m_ElectricOne = 1;
        private double m_ElectricTwo = 1;
        private double m_ElectricThree = 1;
        /// <summary>
        /// Set true only after a connect has finished its whole read sequence, and set false
        /// whenever a close succeeds. It gates the clock-tick polling and the extra step in
        /// ClosePort.
        /// </summary>
        bool isReadComValueOK = false;

        /// <summary>
        /// Attempt limit shared by every retry loop in the class. Each attempt is one
        /// SerialPortRead call, so a link that never answers costs this many waits for each frame.
        /// </summary>
        private static int checkTimes = 5;//串口写入尝试次数
        /// <summary>
        /// Holds the four hex digits taken from bytes 8 and 9 of the type 7 reply. They are upper
        /// case because SerialPortRead formats bytes with X2, and ui_config compares against
        /// upper-case codes. It stays empty until that read runs, which leaves ui_config on its
        /// defaults.
        /// </summary>
        private string MATCH_CODE = "";//项目识别码
        /// <summary>
        /// Counts the transfers made by SerialPortRead, so that a wait can tell when a handler run
        /// by DoEvents made one of its own.
        /// </summary>
        private int m_transferCount = 0;
        /// <summary>
        /// False only while DragMove is running its drag loop. A clock tick that fires during a
        /// window drag therefore updates the clock text but makes no serial reads.
        /// </summary>
        volatile bool m_boolDragMove = true;

        /// <summary>
        /// The single port object for the life of the window. ConfigurePort sets its name and
        /// framing before each open, and every transfer, open and close acts on this instance.
        /// </summary>
        SerialPort serialPort = new SerialPort(); 
         /// <summary>
         /// Lookup table for the temperature shown by the type 9 read. The entries fall steadily
         /// from first to last, which the linear search there relies on. Its 66 entries bound the
         /// result to 1 through 65.
         /// </summary>
         int[] temp=
        {2270,2244,2217,2190,
        2163,2135,2107,2079,
        2050,2022,1993,1964,
        1935,1905,1876,1846,
        1817,1787,1757,1728,
        1698,1669,1639,1610,
        1581,1551,1522,1494,
        1465,1437,1408,1381,
        1353,1326,1298,1272,
        1245,1219,1193,1168,
        1142,1118,1093,1069,
        1045,1022,999,977,
        955,933,912,890,
        870, 850,830,811,
        792,773,755,737,
        720,703,686,670,
        654,638};
        /// <summary>
        /// Drives both the clock text and the status polling once a second. A DispatcherTimer
        /// raises Tick through the window's dispatcher, so its handler runs on the UI thread, the
        /// same thread as every serial transfer.
        /// </summary>
        DispatcherTimer clockTimer = new DispatcherTimer();


        public MainWindow()
        {
            InitializeComponent();
        }

        private void InitClockTimer()
        {
            clockTimer.Interval = new TimeSpan(0, 0, 1);
            // Subscribed once, from Window_Loaded; a second call would attach the handler again
            // and double each tick's work.
            clockTimer.Tick += ClockTimer_Tick;
            clockTimer.Start();
        }

        private void ClockTimer_Tick(object sender, EventArgs e)
        {
            //更新时间及日期
            UpdateTimeDate();
        }

        private void UpdateTimeDate()
        {
            string CurTime = "";
            DateTime dt = DateTime.Now;
            // Month, day and the time parts are padded to two digits with the "00" format; the
            // year is written as is.
            CurTime=String.Format("{0}年{1}月{2}日 {3}:{4}:{5}", dt.Year, dt.Month.ToString("00"),
                dt.Day.ToString("00"), dt.Hour.ToString("00"), dt.Minute.ToString("00"), dt.Second.ToString("00"));
            timeDateTextBlock.Text = "示例光电科技集团     " + CurTime;
            // Device polling piggybacks on the one-second clock tick, and only after a connect has
            // completed all reads. The 200 ms sleep runs on the UI thread. A tick run by DoEvents
            // inside a transfer skips the poll, which the next tick makes.
            if (serialPort.IsOpen && isReadComValueOK == true && !Monitor.IsEntered(this))
            {
                Thread.Sleep(200);
                if (m_boolDragMove) TimerShowUI();
            }
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove does not return until the mouse button is released, and the dispatcher
            // keeps delivering timer ticks meanwhile. The flag is cleared around it so the polling
            // in UpdateTimeDate stays out of the drag.
            m_boolDragMove = false;
            DragMove();
            m_boolDragMove = true;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // The default button is No, so pressing Enter on the dialog keeps the window open.
            var msgResult = MessageBox.Show("确定退出？", "温馨提示", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
            if (msgResult == MessageBoxResult.Yes)
            {
                if(serialPort.IsOpen)
                {
                    // The flag is reset only when the close succeeds; the exit goes ahead either
                    // way.
                    if (ClosePort() == true)
                    {

                        isReadComValueOK = false;
                    }
                }
                clockTimer.Stop();
                // Shutdown only asks the dispatcher loop to end once this handler returns.
                // Environment.Exit ends the process here, so no later tick or queued handler runs
                // against the closed port.
                Application.Current.Shutdown();
                Environment.Exit(0);
                
            }
        }

        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void btnMax_Click(object sender, RoutedEventArgs e)
        {

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The timer starts before any port is opened. Until a connect sets isReadComValueOK,
            // ticks only update the clock.
            InitClockTimer();

            // Type 1 also reports the number of ports found in the status bar.
            FindPorts(1);

            // Sets the four status labels to their off texts, which the toggle handlers read as
            // the current device state.
            ShowUIIsEnabled(false);
        }

        private void UnEnableContorls(bool flag)
        {

        }


        /// <summary>
        /// Fills the port list from SerialPort.GetPortNames and selects the first entry, whose text
        /// ConfigurePort later uses as the port name. Type 1 also reports how many ports were
        /// found; any other value stays quiet on success, which the right-click refresh relies on.
        /// With no ports, the list is disabled and an alert asks the user to search again.
        /// </summary>
        private void FindPorts(int type)
        {
            COMList.ItemsSource = SerialPort.GetPortNames();
            if (COMList.Items.Count > 0)
            {
                COMList.SelectedIndex = 0;
                COMList.IsEnabled = true;
                if(type==1)
                     Information(String.Format("查找到可以使用的端口{0}个", COMList.Items.Count.ToString()));
            }
            else
            {
                COMList.IsEnabled = false;
                Alert("Oops，没有查找到可用端口；您可以点击“查找”按钮手动查找。");
            }
        }

        /// <summary>
        /// Status message whose background shows whether the port is open: one colour when open,
        /// another when closed. Alert always uses a third colour, so an error stays marked until
        /// the next Information call repaints the bar.
        /// </summary>
        private void Information(string message)
        {
            if (serialPort.IsOpen)
                statusBar.Background = new SolidColorBrush(Color.FromArgb(0xff, 0xca, 0x51, 0x00));
            else
                statusBar.Background = new SolidColorBrush(Color.FromArgb(0xff, 0x00, 0x7a, 0xcc));
            statusInfoTextBlock.Text = message;
        }

        private void Alert(string message)
        {
            statusBar.Background = new SolidColorBrush(Color.FromArgb(0xff, 0xff, 0x21, 0x2a));
            statusInfoTextBlock.Text = message;
        }

        /// <summary>
        /// Toggles the connection. When the port is open, it closes it. When closed, it opens the
        /// port and reads types 1 to 7 in that order, then type 12, before enabling polling. Order
        /// matters: type 1 sets the scale factors used by types 2 and 3, and type 7 sets
        /// MATCH_CODE, which ui_config applies at the end. The button stays disabled for the whole
        /// handler, so a click delivered through DoEvents during the reads cannot start a second
        /// connect.
        /// </summary>
        private void ConnectCom_Click(object sender, RoutedEventArgs e)
        {
            ConnectCom.IsEnabled = false; 
            if (serialPort.IsOpen)
            {
                if(ClosePort() == true)
                {
                    isReadComValueOK = false;
                    COMButtonConnect.Text = "连接";
                }
            }
            else
            {
                if (OpenPort() == true)//打开串口成功后
                {
                    
                    COMButtonConnect.Text = "断开";
                    //读取显示激光器的设定值
                    if (InitReadLaserValueToUI(1) == false)
                    {
                        MessageBox.Show("串口连接错误！自动关闭串口！");
                        if (serialPort.IsOpen)
                        {
                            if (ClosePort() == true)
                            {
                                isReadComValueOK = false;
                                COMButtonConnect.Text = "连接";
                            }
                        }
                        ConnectCom.IsEnabled = true;
                        return;
                    }
                    if (InitReadLaserValueToUI(2) == false)
                    {
                        MessageBox.Show("串口连接错误！自动关闭串口！");
                        if (serialPort.IsOpen)
                        {
                            if (ClosePort() == true)
                            {
                                isReadComValueOK = false;
                                COMButtonConnect.Text = "连接";
                            }
                        }
                        ConnectCom.IsEnabled = true;
                        return;
                    }
                    if (InitReadLaserValueToUI(3) == false)
                    {
                        MessageBox.Show("串口连接错误！自动关闭串口！");
                        if (serialPort.IsOpen)
                        {
                            if (ClosePort() == true)
                            {
                                isReadComValueOK = false;
                                COMButtonConnect.Text = "连接";
                            }
                        }
                        ConnectCom.IsEnabled = true;
                        return;
                    }
                    if (InitReadLaserValueToUI(4) == false)
                    {
                        MessageBox.Show("串口连接错误！自动关闭串口！");
                        if (serialPort.IsOpen)
                        {
                            if (ClosePort() == true)
                            {
                                isReadComValueOK = false;
                                COMButtonConnect.Text = "连接";
                            }
                        }
                        ConnectCom.IsEnabled = true;
                        return;
                    }
                    if (InitReadLaserValueToUI(5) == false)
                    {
                        MessageBox.Show("串口连接错误！自动关闭串口！");
                        if (serialPort.IsOpen)
                        {
                            if (ClosePort() == true)
                            {
                                isReadComValueOK = false;
                                COMButtonConnect.Text = "连接";
                            }
                        }
                        ConnectCom.IsEnabled = true;
                        return;
                    }
                    if (InitReadLaserValueToUI(6) == false)
                    {
                        MessageBox.Show("串口连接错误！自动关闭串口！");
                        if (serialPort.IsOpen)
                        {
                            if (ClosePort() == true)
                            {
                                isReadComValueOK = false;
                                COMButtonConnect.Text = "连接";
                            }
                        }
                        ConnectCom.IsEnabled = true;
                        return;
                    }
                    if (InitReadLaserValueToUI(7) == false)
                    {
                        MessageBox.Show("串口连接错误！自动关闭串口！");
                        if (serialPort.IsOpen)
                        {
                            if (ClosePort() == true)
                            {
                                isReadComValueOK = false;
                                COMButtonConnect.Text = "连接";
                            }
                        }
                        ConnectCom.IsEnabled = true;
                        return;
                    }





                    // Its result is ignored, so the connect completes either way. If its retries
                    // fail, it has already closed the port, and polling then stays off because
                    // UpdateTimeDate also requires IsOpen.
                    InitReadLaserValueToUI(12);

                    //连接成功
                    isReadComValueOK = true;
                    UnEnableContorls(true);

                }
                else
                {


                    // Overwrites the alert text and red background that OpenPort set when its open
                    // failed.
                    Information(String.Format("打开端口{0}失败", serialPort.PortName));
                }
            }

            ConnectCom.IsEnabled = true;
            match_code_val.Text = "0000";
            // Runs after both branches. After a disconnect or a failed open, the layout is redrawn
            // from whatever MATCH_CODE the last type 7 read left.
            ui_config();




        }

        /// <summary>
        /// Shows the extra LD1 rows and renames them for known model codes only. Each call first
        /// returns the rows, the LD2 tab and the title to the window's defaults, so nothing from an
        /// earlier model stays, and any other code leaves the rows collapsed.
        /// </summary>
        private void ui_config()
        {
            match_code_val.Text = MATCH_CODE;
            Ld1_5NS_text.Visibility = Visibility.Collapsed;
            Ld1_10NS_text.Visibility = Visibility.Collapsed;
            Ld1_20NS_text.Visibility = Visibility.Collapsed;
            Ld1_30NS_text.Visibility = Visibility.Collapsed;
            Ld1_5NS_curr.Visibility = Visibility.Collapsed;
            Ld1_10NS_curr.Visibility = Visibility.Collapsed;
            Ld1_20NS_curr.Visibility = Visibility.Collapsed;
            Ld1_30NS_curr.Visibility = Visibility.Collapsed;
            Tab1_2.Visibility = Visibility.Visible;
            textBlockTitle.Text = "测试软件";

            if (MATCH_CODE == "010A")
            {
                Ld1_5NS_text.Visibility = Visibility.Visible;
                Ld1_10NS_text.Visibility = Visibility.Visible;
                Ld1_5NS_curr.Visibility = Visibility.Visible;
                Ld1_10NS_curr.Visibility = Visibility.Visible;

                Ld1_5NS_text.Text = "工作电流-65k";
                Ld1_10NS_text.Text = "工作电流-160k"; 
                textBlockTitle.Text = "TQ100W_测试软件";
            }
            else if (MATCH_CODE == "0114" )
            {

                Ld1_5NS_text.Visibility = Visibility.Visible;
                Ld1_10NS_text.Visibility = Visibility.Visible;
                Ld1_20NS_text.Visibility = Visibility.Visible;
                Ld1_30NS_text.Visibility = Visibility.Visible;

                Ld1_5NS_curr.Visibility = Visibility.Visible;
                Ld1_10NS_curr.Visibility = Visibility.Visible;
                Ld1_20NS_curr.Visibility = Visibility.Visible;
                Ld1_30NS_curr.Visibility = Visibility.Visible;

                Ld1_5NS_text.Text = "工作电流-135k";
                Ld1_10NS_text.Text = "工作电流-160k"; 
                Ld1_20NS_text.Text = "工作电流-180k"; 
                Ld1_30NS_text.Text = "工作电流-200k"; 
                textBlockTitle.Text = "TQ200W_测试软件";
            }
            else if (MATCH_CODE == "1114")
            {

                Ld1_5NS_curr.Visibility = Visibility.Visible;
                Ld1_10NS_curr.Visibility = Visibility.Visible;

                Ld1_5NS_text.Visibility = Visibility.Visible;
                Ld1_10NS_text.Visibility = Visibility.Visible;

                Ld1_5NS_text.Text = "工作电流-40k";
                Ld1_10NS_text.Text = "工作电流-160k"; 
                textBlockTitle.Text = "TQ200W_5MJ_测试软件";

            }
            else if (MATCH_CODE == "0118")
            {//  tq240w 激光器

                // Hidden, unlike Collapsed, keeps the tab's layout space, so the remaining tabs
                // keep their positions.
                Tab1_2.Visibility = Visibility.Hidden;


                Ld1_5NS_text.Text = "工作电流-160k";
                Ld1_10NS_text.Text = "工作电流-180k";
                Ld1_20NS_text.Text = "工作电流-200k";

                Ld1_5NS_text.Visibility = Visibility.Visible;
                Ld1_10NS_text.Visibility = Visibility.Visible;
                Ld1_20NS_text.Visibility = Visibility.Visible;

                Ld1_5NS_curr.Visibility = Visibility.Visible;
                Ld1_10NS_curr.Visibility = Visibility.Visible;
                Ld1_20NS_curr.Visibility = Visibility.Visible;
                textBlockTitle.Text = "TQ240W_测试软件";

            }

        }
     
        /// <summary>
        /// Test sequence: enable MO (P18), enable BS (P19), wait Ld_Dly milliseconds, disable BS,
        /// then disable MO. The wait blocks the UI thread for the whole delay. A failed BS write is
        /// reported and the sequence goes on, so MO is still disabled; a failed MO write returns at
        /// once.
        /// </summary>
        private void LaserOn_Test_Click(object sender, RoutedEventArgs e)
        {
            string sendData;
            int times = 0;
            bool flag = true;
            string recv = "";
            flag = true;
            sendData = "";
            times = 0;
            // GetOPSendData type 7 builds the P18 (MO) frame and type 8 the P19 (BS) frame; true
            // appends 0001 and false 0000.
            sendData = GetOPSendData(7, true);//P18 
            while (flag && (times < checkTimes))
            {
                times++;
                recv = SerialPortRead(sendData + CreateCheck(sendData));
                // Every non-empty return from SerialPortRead is at least six characters and starts
                // with the header, so this test means "any answered frame". The same test is used
                // by every write loop in the class.
                if (recv.Length > 5) flag = false;

            }
            if (flag)
            {
                Information("P18无效写入异常");
                return;
            }

            Thread.Sleep(10);
            times = 0;
            flag = true;
            recv = "";
            sendData = GetOPSendData(8, true);
            while (flag && (times < checkTimes))
            {
                times++;
                recv = SerialPortRead(sendData + CreateCheck(sendData));
                if (recv.Length > 5)
                    flag = false;
            }
            if (flag)
            {
                Information("P19无效写入异常");
            }

            // Convert.ToInt32 rounds to the nearest integer, with halves going to the even one, so
            // a delay of 2.5 ms waits 2 ms.
            Thread.Sleep(Convert.ToInt32(Ld_Dly.Value));

            times = 0;
            flag = true;
            recv = "";
            sendData = GetOPSendData(8, false);
            while (flag && (times < checkTimes))
            {
                times++;
                recv = SerialPortRead(sendData + CreateCheck(sendData));
                if (recv.Length > 5)
                    flag = false;
            }
            if (flag)
            {
                Information("P19无效写入异常");
            }

            flag = true;
            sendData = "";
            times = 0;

                sendData = GetOPSendData(7, false);//P18
                while (flag && (times < checkTimes))
                {
                    times++;
                    recv = SerialPortRead(sendData + CreateCheck(sendData));
                    if (recv.Length > 5)
                        flag = false;
                }
                if (flag)
                {
                    Information("P18无效写入异常");
                    return;
                }

        }

        private bool OpenPort()
        {
            bool BOpenFlag = false;
            // The port must be configured before Open, because the name comes from the combo box
            // at this moment. An empty name, when no port was found, is caught below.
            
            try
            {
                ConfigurePort();
                //打开串口
                serialPort.Open();

                // Dropping whatever is already in the driver's buffers keeps stray bytes from
                // being taken as the first reply.
                serialPort.DiscardInBuffer();//清空驱动程序的输入缓冲区
                serialPort.DiscardOutBuffer();//清空驱动程序的输出缓冲区

                Information(string.Format("成功打开端口{0}", serialPort.PortName));

                BOpenFlag = true;
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing or busy port or an empty name, lands here and
                // returns false after showing the exception text.
                Alert(ex.Message);
            }

            return BOpenFlag;
        }

        /// <summary>
        /// Sets the name, 115200 baud, 8 data bits, no parity and one stop bit. SerialPort rejects
        /// a name change while the port is open, so this runs from OpenPort before Open.
        /// </summary>
        private void ConfigurePort()
        {
            serialPort.PortName = COMList.Text;
            serialPort.BaudRate = 115200;
            serialPort.Parity = Parity.None;
            serialPort.DataBits = 8;
            serialPort.StopBits = StopBits.One;
        }

        /// <summary>
        /// Closes the port and reports it, or shows the exception text and returns false if any
        /// step throws. Callers reset isReadComValueOK only on true, so after a failed close
        /// polling stays enabled while the port stays open.
        /// </summary>
        private bool ClosePort()
        {
            bool BCloseFlag = false;
            try
            {
                if (isReadComValueOK == true)
                    CloseRedlightStopNowPD();

                //开始关闭串口
                serialPort.DiscardOutBuffer();
                serialPort.DiscardInBuffer();
                serialPort.Close();

                Information(string.Format("成功关闭端口{0}。", serialPort.PortName));

                BCloseFlag = true;
            }
            catch (Exception ex)
            {
                Alert(ex.Message);
            }
            return BCloseFlag;
        }

        /// <summary>
        /// Writes the edited values in three frames: reference values first, then the LD1/LD2
        /// table, then the LD3 balance values. It stops at the first group whose retries all fail,
        /// so later groups keep their old device values. On success it reads groups 1 to 3 back so
        /// the form shows what the device holds. Group 1 is read first because it refreshes the
        /// scale factors the other two reads use.
        /// </summary>
        private void Modify_Click(object sender, RoutedEventArgs e)
        {
            int times = 0;
            bool flag = true;
            if (serialPort.IsOpen == false)
            {
                MessageBox.Show("串口没有打开");
                return;
            }
            // Disabled so a click delivered through DoEvents during a transfer cannot start a
            // second write. Every exit path below enables it again.
            Modify.IsEnabled = false;

            //1.1-1.3 参考值设置 0X0003
            string sendData = GetSendData(1);
            string recv;
            if (sendData.Length > 5)
            {
                 while (flag && (times < checkTimes))
                {
                    times++;

                    if (SerialPortRead(sendData + CreateCheck(sendData)).Length > 5) flag = false;

                    recv = SerialPortRead(sendData + CreateCheck(sendData));
                }
                 if (flag)
                 {
                     Modify.IsEnabled = true;
                     Information("3个电流参考值写入异常");
                     return;
                 }
                
            }

            //1.4 1，2级电流参数 0x0010 InNsTab OK
            sendData = GetSendData(2);
            // Each group resets times and flag, so it gets its own full set of attempts.
            if (sendData.Length > 5)
            {
                times = 0;
                flag = true;
                while (flag && (times < checkTimes))
                {
                    times++;
                    recv = SerialPortRead(sendData + CreateCheck(sendData));
                    if (recv.Length > 5) flag = false;
                }
                if (flag)
                {
                    Modify.IsEnabled = true;
                    Information("1,2级电流参数值写入异常");
                    return;
                }
               
            }

            //1.5 3级电流参数
            sendData = GetSendData(3);
            if (sendData.Length > 5)
            {
                times = 0;
                flag = true;
                while (flag && (times < checkTimes))
                {
                    times++;
                    recv = SerialPortRead(sendData + CreateCheck(sendData));
                    if (recv.Length > 5) flag = false;
                }
                if (flag)
                {
                    Modify.IsEnabled = true;
                    Information("3级电流参数值写入异常");
                    return;
                }
               
            }
            Information("电流参数值已经生效");
            Modify.IsEnabled = true;
            InitReadLaserValueToUI(1);
            Thread.Sleep(10);//延时10MS
            InitReadLaserValueToUI(2);
            InitReadLaserValueToUI(3);
        }

        /// <summary>
        /// 转半浮点数为4位字符，需要进行四将五入生成整数型。
        /// </summary>
        private string DoubleTo4String(double value)
        {
            // The cast truncates toward zero, so callers that want rounding add 0.5 first: 500.5
            // gives 500, written "01F4". Values above 65535 give more than four digits, and a
            // negative value formats as sixteen hex digits of its two's complement, both of which
            // lengthen the frame.
            string sendData = string.Format("{0:X}", (long)(value));
            sendData = sendData.PadLeft(4, '0');
            return sendData;
        }
        //转半浮点数位 2 位字符，大于2位的截掉高字节，需要进行四将五入生成整数型
        private string DoubleTo2String(double value)
        {
            // Truncates like DoubleTo4String, then keeps only the last two hex digits. For
            // example, 300 is 0x12C and becomes "2C", and -1 formats as "FFFFFFFF" and becomes
            // "FF".
            string sendData = string.Format("{0:X}", ((int)(value)));
            sendData = sendData.PadLeft(2, '0');
            if (sendData.Length > 2)
                sendData = sendData.Substring(sendData.Length - 2);
            return sendData;
        }


        /// <summary>
        /// Reads one parameter group, chosen by type, and writes it into the form. It returns false
        /// when the reply never arrives or parsing throws. Each group sends a fixed request frame
        /// plus checksum, retries until the reply has the expected token count and the 5AA5 header,
        /// then takes values from fixed byte offsets. Because SerialPortRead returns each byte as
        /// two hex digits and a space, splitting on spaces yields one more token than bytes: 17
        /// tokens is a 16-byte frame.
        /// </summary>
        private bool InitReadLaserValueToUI(int type)
        {
            int times=0;
            bool flag = true;
            string sendData = "";
            string recv = "";
            string valueString;
            string cmdHead="";
            // Starts as one empty token, so a type with no branch falls through to true without
            // touching the form.
            string[] recvRe = recv.Split(' ');
            try
            {
                if (type == 1) //读取参数1
                {
                    flag = true;
                    times = 0;
                    sendData = "5aa5000200030054";
                    while (flag && (times < checkTimes))
                    {
                        times++;
                        recv = SerialPortRead(sendData + CreateCheck(sendData));
                        recvRe = recv.Split(' ');
                        // Guarded so an empty reply, which splits into a single token, does not
                        // index past the array.
                        cmdHead = recvRe.Length > 1 ? recvRe[0] + recvRe[1] : "";
                        if (recvRe.Length == 17 && cmdHead == "5AA5")
                            flag = false;
                    }
                    if (flag)
                    {
                        if (serialPort.IsOpen)
                        {
                            if (ClosePort() == true)
                            {
                                isReadComValueOK = false;
                                COMButtonConnect.Text = "连接";
                            }
                        }
                        ConnectCom.IsEnabled = true;
                        Close_serial();
                        Information("串口异常1");
                        return false;
                    }
                   // Tokens 8 and 9 form one 16-bit value, high byte first, because the two hex
                   // pairs are joined before parsing. For example, tokens 01 and FE give 0x01FE =
                   // 510, so the scale factor becomes 510 / 255 = 2.0.
                   valueString= recvRe[8] + recvRe[9];
                   Ld1_max_curr.Value = Convert.ToInt32(valueString, 16);
                   m_ElectricOne = (Ld1_max_curr.Value / 255.0);

                   valueString= recvRe[10] + recvRe[11];
                   Ld2_max_curr.Value = Convert.ToInt32(valueString, 16);
                   m_ElectricTwo = (Ld2_max_curr.Value / 255.0);

                   valueString= recvRe[12] + recvRe[13];
                   Ld3_max_curr.Value = Convert.ToInt32(valueString, 16);
                   m_ElectricThree = (Ld3_max_curr.Value / 255.0);
                }

                if (type == 2) //读取参数2
                {
                    flag = true;
                    times = 0;
                    sendData = "5aa500020010800c";
                    while (flag && (times < checkTimes))
                    {
                        times++;
                        recv = SerialPortRead(sendData + CreateCheck(sendData));
                        recvRe = recv.Split(' ');
                        cmdHead = recvRe.Length > 1 ? recvRe[0] + recvRe[1] : "";
                        if (recvRe.Length == 43 && cmdHead == "5AA5")
                            flag = false;
                    }
                    if (flag)
                    {
                        if (serialPort.IsOpen)
                        {
                            if (ClosePort() == true)
                            {
                                isReadComValueOK = false;
                                COMButtonConnect.Text = "连接";
                            }
                        }
                        ConnectCom.IsEnabled = true;
                        Close_serial();
                        Information("串口异常2");
                        return false;
                    }
                    // Single bytes are scaled by the factors from the type 1 read, so that read
                    // must have run first. With a factor of 2.0, a byte 64 (100) shows as 200.
                    // GetSendData type 2 reverses this field by field.
                    Ld2_pre_curr.Value = (Convert.ToInt16(recvRe[8], 16)) * m_ElectricTwo;

                    // The save time is the one byte in this group taken unscaled.
                    Ld1_Save_Time.Value = (Convert.ToInt16(recvRe[9], 16));

                    Ld2_5NS_curr.Value = (Convert.ToInt16(recvRe[10], 16)) * m_ElectricTwo;
                    Ld1_5NS_curr.Value = (Convert.ToInt16(recvRe[11], 16)) * m_ElectricOne;

                    Ld2_10NS_curr.Value = (Convert.ToInt16(recvRe[12], 16)) * m_ElectricTwo;
                    Ld1_10NS_curr.Value = (Convert.ToInt16(recvRe[13], 16)) * m_ElectricOne;

                    Ld2_20NS_curr.Value = (Convert.ToInt16(recvRe[14], 16)) * m_ElectricTwo;
                    Ld1_20NS_curr.Value = (Convert.ToInt16(recvRe[15], 16)) * m_ElectricOne;

                    Ld2_30NS_curr.Value = (Convert.ToInt16(recvRe[16], 16)) * m_ElectricTwo;
                    Ld1_30NS_curr.Value = (Convert.ToInt16(recvRe[17], 16)) * m_ElectricOne;

                    Ld2_40NS_curr.Value = (Convert.ToInt16(recvRe[18], 16)) * m_ElectricTwo;
                    Ld1_40NS_curr.Value = (Convert.ToInt16(recvRe[19], 16)) * m_ElectricOne;

                    Ld2_50NS_curr.Value = (Convert.ToInt16(recvRe[20], 16)) * m_ElectricTwo;
                    Ld1_50NS_curr.Value = (Convert.ToInt16(recvRe[21], 16)) * m_ElectricOne;

                    Ld2_60NS_curr.Value = (Convert.ToInt16(recvRe[22], 16)) * m_ElectricTwo;
                    Ld1_60NS_curr.Value = (Convert.ToInt16(recvRe[23], 16)) * m_ElectricOne;

                    Ld2_80NS_curr.Value = (Convert.ToInt16(recvRe[24], 16)) * m_ElectricTwo;
                    Ld1_80NS_curr.Value = (Convert.ToInt16(recvRe[25], 16)) * m_ElectricOne;

                    Ld2_100NS_curr.Value = (Convert.ToInt16(recvRe[26], 16)) * m_ElectricTwo;
                    Ld1_100NS_curr.Value = (Convert.ToInt16(recvRe[27], 16)) * m_ElectricOne;

                    Ld2_150NS_curr.Value = (Convert.ToInt16(recvRe[28], 16)) * m_ElectricTwo;
                    Ld1_150NS_curr.Value = (Convert.ToInt16(recvRe[29], 16)) * m_ElectricOne;

                    Ld2_200NS_curr.Value = (Convert.ToInt16(recvRe[30], 16)) * m_ElectricTwo;
                    Ld1_200NS_curr.Value = (Convert.ToInt16(recvRe[31], 16)) * m_ElectricOne;

                    Ld2_250NS_curr.Value = (Convert.ToInt16(recvRe[32], 16)) * m_ElectricTwo;
                    Ld1_250NS_curr.Value = (Convert.ToInt16(recvRe[33], 16)) * m_ElectricOne;

                    Ld2_300NS_curr.Value = (Convert.ToInt16(recvRe[34], 16)) * m_ElectricTwo;
                    Ld1_300NS_curr.Value = (Convert.ToInt16(recvRe[35], 16)) * m_ElectricOne;

                    // The 350 value is a 16-bit pair taken unscaled, matching the four-digit field
                    // GetSendData writes for it.
                    Ld1_350NS_curr.Value = ((Convert.ToInt16(recvRe[36], 16) * 256) + Convert.ToInt16(recvRe[37], 16));

                    // Token 38 is skipped, matching the "00" filler GetSendData writes before the
                    // 400 value.
                    Ld1_400NS_curr.Value = (Convert.ToInt16(recvRe[39], 16)) * m_ElectricOne;


                 
                }

                if (type == 3)//读取出光平衡参数
                {
                    flag = true;
                    times = 0;
                    sendData = "5aa500020003801c"; 
                    while (flag && (times < checkTimes))
                    {
                        times++;
                        recv = SerialPortRead(sendData + CreateCheck(sendData));
                        recvRe = recv.Split(' ');
                        cmdHead = recvRe.Length > 1 ? recvRe[0] + recvRe[1] : "";
                        if (recvRe.Length == 17 && cmdHead == "5AA5")
                            flag = false;
                    }

                    if (flag)
                    {
                        if (serialPort.IsOpen)
                        {
                            if (ClosePort() == true)
                            {

                                isReadComValueOK = false;
                                COMButtonConnect.Text = "连接";
                            }
                        }
                        ConnectCom.IsEnabled = true;
                        Close_serial();
                        Information("串口异常3");
                        return false;
                    }
                    // Only the odd tokens are used. Each value is the low byte of a 16-bit word
                    // whose high byte GetSendData type 3 writes as "00".
                    Ld3_pre_curr.Value = (Convert.ToInt16(recvRe[9], 16)) * m_ElectricThree;
                    Ld3_pct1_curr.Value = (Convert.ToInt16(recvRe[11], 16)) * m_ElectricThree;
                    Ld3_pct100_curr.Value = (Convert.ToInt16(recvRe[13], 16)) * m_ElectricThree;
                }




              
                if (type == 4)//读取激光器型号
                {
                    flag = true;
                    times = 0;
                    sendData = "5aa5000200080040";
                   
                    while (flag && (times < checkTimes))
                    {
                        times++;
                        recv = SerialPortRead(sendData + CreateCheck(sendData));
                        recvRe = recv.Split(' ');
                        cmdHead = recvRe.Length > 1 ? recvRe[0] + recvRe[1] : "";
                        if (recvRe.Length == 27 && cmdHead == "5AA5")
                            flag = false;
                    }
                    if (flag)
                    {
                        if (serialPort.IsOpen)
                        {
                            if (ClosePort() == true)
                            {
                                isReadComValueOK = false;
                                COMButtonConnect.Text = "连接";
                            }
                        }
                        ConnectCom.IsEnabled = true;
                        Close_serial();
                        Information("串口异常4");
                        return false;
                    }
                    string CurrSN = "";
                    // Token 23 is the low byte of the length word that GetSendData type 4 appends
                    // after the 14 padded SN bytes. Capping at 14 keeps the loop within tokens 8
                    // to 21.
                    int len = Convert.ToInt16(recvRe[23], 16);
                    if (len > 14)
                        len = 14;
                    for (int i = 8; i < 8 + len; i++)
                    {
                        CurrSN += recvRe[i];
                        CurrSN += " ";
                    }
                    // HexToString turns the joined hex pairs back into ASCII text; a token that is
                    // not hex throws into this method's catch.
                    CurSN.Text = HexToString(CurrSN);

                }






                if (type == 5)//读当前时间
                {
                    flag = true;
                    times = 0;
                    sendData = "5aa5000200040030";
                  
                    while (flag && (times < checkTimes))
                    {
                        times++;
                        recv = SerialPortRead(sendData + CreateCheck(sendData));
                        recvRe = recv.Split(' ');
                        cmdHead = recvRe.Length > 1 ? recvRe[0] + recvRe[1] : "";
                        if (recvRe.Length == 19 && cmdHead == "5AA5")
                            flag = false;
                    }

                    if (flag)
                    {
                        if (serialPort.IsOpen)
                        {
                            if (ClosePort() == true)
                            {
                                isReadComValueOK = false;
                                COMButtonConnect.Text = "连接";
                            }
                        }
                        ConnectCom.IsEnabled = true;
                        Close_serial();
                        Information("串口异常5");
                        return false;
                    }
                    string timeText = "";
                    // Year and the last field are 16-bit pairs, and the rest are single bytes.
                    // Numbers are shown without leading zeros as year/month/day
                    // hour:minute:second, which is the text GetSendData type 5 later parses when
                    // writing the clock back.
                    int year = Convert.ToInt32(recvRe[8] + recvRe[9], 16);
                    timeText = year.ToString()+"/";
                    timeText += Convert.ToInt16(recvRe[10], 16).ToString()+"/";
                    timeText +=Convert.ToInt16(recvRe[11], 16).ToString()+" ";
                    timeText += Convert.ToInt16(recvRe[12], 16).ToString() + ":";
                    timeText += Convert.ToInt16(recvRe[13], 16).ToString() + ":";
                    timeText += (Convert.ToInt32(recvRe[14] + recvRe[15], 16).ToString());
                    CurTime.Text = timeText;

                }
                if (type == 6)//读取软件版本号
                {
                    flag = true;
                    times = 0;
                    sendData = "5aa5000200010001";
                    while (flag && (times < checkTimes))
                    {
                        times++;
                        recv = SerialPortRead(sendData + CreateCheck(sendData));
                        recvRe = recv.Split(' ');
                        cmdHead = recvRe.Length > 1 ? recvRe[0] + recvRe[1] : "";
                        if (recvRe.Length == 13 && cmdHead == "5AA5")
                            flag = false;
                    }

                    if (flag)
                    {
                        if (serialPort.IsOpen)
                        {
                            if (ClosePort() == true)
                            {
                                isReadComValueOK = false;
                                COMButtonConnect.Text = "连接";
                            }
                        }
                        ConnectCom.IsEnabled = true;
                        Close_serial();
                        Information("串口异常6");
                        return false;
                    }
                    // Parsing and reformatting drops leading zeros, which PadLeft puts back: bytes
                    // 01 23 give 0x123, then "0123", shown as "V0123".
                    string value = string.Format("{0:X}", Convert.ToInt32(recvRe[8] + recvRe[9], 16));
                    value = value.PadLeft(4, '0');
                    MCUVersion.Text = "V" + value;
                }
               

                if (type == 7)//激光器型号 2022/11/05
                {
                  
                    times = 0;
                    flag = true;
                    sendData = "5aa5000200018004";
                    while (flag && (times < checkTimes))
                    {
                        times++;
                        recv = SerialPortRead(sendData + CreateCheck(sendData));
                        recvRe = recv.Split(' ');
                        cmdHead = recvRe.Length > 1 ? recvRe[0] + recvRe[1] : "";
                        if (recvRe.Length == 13 && cmdHead == "5AA5")
                            flag = false;
                    }
                    if (flag)
                    {
                        if (serialPort.IsOpen)
                        {
                            if (ClosePort() == true)
                            {
                                isReadComValueOK = false;
                                COMButtonConnect.Text = "连接";
                            }
                        }
                        ConnectCom.IsEnabled = true;
                        Close_serial();
                        Information("串口异常7");
                        return false;
                    }
                    // Stored as the raw upper-case hex of bytes 8 and 9 for ui_config, which
                    // ConnectCom_Click calls after the reads.
                    MATCH_CODE = recvRe[8] + recvRe[9];


                    // Byte 9 times ten gives the power figure, and the low four bits of byte 8
                    // pick the prefix. For example, code 0114 has byte 8 = 0x01 (low bits 1, the
                    // first prefix) and byte 9 = 0x14 = 20, giving 200 before the W. For 1114,
                    // 0x11 % 16 is also 1. Any other low-bit value leaves EquipmentType as it was.
                    int power = Convert.ToInt16((recvRe[9]),16)*10;
                    valueString = Convert.ToString(power);


                        int leibie = Convert.ToInt16((recvRe[8]), 16);
                        int leixing = leibie % 16;
                        if (leixing == 1) EquipmentType.Text = "TQ_" + valueString + "W";//激光器型号
                        else if (leixing == 2) EquipmentType.Text = "MOPA_" + valueString + "W";//激光器型号
                 


                }
                if (type == 8)// 20H 29H
                {
                    times = 0;
                    flag = true;
                    sendData = "5aa50002000b8020";
                    while (flag && (times < checkTimes))
                    {
                        times++;
                        recv = SerialPortRead(sendData + CreateCheck(sendData));
                        recvRe = recv.Split(' ');
                        cmdHead = recvRe.Length > 1 ? recvRe[0] + recvRe[1] : "";
                        if (recvRe.Length == 33 && cmdHead == "5AA5")
                            flag = false;
                    }
                    if (flag)
                    {
                        if (serialPort.IsOpen)
                        {
                            if (ClosePort() == true)
                            {
                                isReadComValueOK = false;
                                COMButtonConnect.Text = "连接";
                            }
                        }
                        ConnectCom.IsEnabled = true;
                        Close_serial();
                        Information("串口异常8");
                        return false;
                    }

                    // Byte 9 being zero selects the external-control display. ShowUIIsEnabled also
                    // resets the MO, BS, PD and red-light labels, so the tests after it must run
                    // after that call: they overwrite those labels with what this reply reports.
                    int ConType = Convert.ToInt16(recvRe[9], 16);
                    if (ConType == 0)
                    {
                        ShowUIIsEnabled(false);
                        OutControlText.Text = "当前为外控模式";
                        OutControl.Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
                    }
                    else
                    {
                        ShowUIIsEnabled(true);
                        OutControlText.Text = "当前为内控模式";
                        OutControl.Foreground = new SolidColorBrush(Color.FromRgb(0xff, 0x00, 0x00));
                    }

                    // Only the odd tokens 17, 19, 21, 23 and 27 are tested. Each is compared as a
                    // whole byte, so any nonzero value counts as set.
                    if (Convert.ToInt32(recvRe[17], 16) == 0)
                    {
                        Pin18OKText.Text = "当前MO无效";
                        Pin18OK.Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
                    }
                    else
                    {
                        Pin18OKText.Text = "当前MO有效";
                        Pin18OK.Foreground = new SolidColorBrush(Color.FromRgb(0xff, 0x00, 0x00));
                    }
                    if (Convert.ToInt32(recvRe[19], 16) == 0)
                    {
                        Pin19OKText.Text = "当前BS无效";
                        Pin19OK.Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
                    }
                    else
                    {
                        Pin19OKText.Text = "当前BS有效";
                        Pin19OK.Foreground = new SolidColorBrush(Color.FromRgb(0xff, 0x00, 0x00));
                    }

                    // The PD flag runs the other way from the rest: 1 shows "无效", matching the
                    // 0001 that PDOk_Click sends to switch PD to 无效.
                    if (Convert.ToInt32(recvRe[21], 16) == 1)
                    {
                        PDOKText.Text = "当前PD无效";
                        PDOk.Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
                    }
                    else
                    {
                        PDOKText.Text = "当前PD有效";
                        PDOk.Foreground = new SolidColorBrush(Color.FromRgb(0xff, 0x00, 0x00));
                    }
                    if (Convert.ToInt32(recvRe[23], 16) == 0)
                    {
                        RedLightText.Text = "当前红光为关";
                        RedLight.Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
                    }
                    else
                    {
                        RedLightText.Text = "当前红光为开";
                        RedLight.Foreground = new SolidColorBrush(Color.FromRgb(0xff, 0x00, 0x00));
                    }

                    if (Convert.ToInt32(recvRe[27], 16) == 1)
                    {
                        FxxText.Text = "非线性打开";
                        Fxx.Foreground = new SolidColorBrush(Color.FromRgb(0xff, 0x00, 0x00));
                    }
                    else
                    {
                        FxxText.Text = "非线性关闭";
                        Fxx.Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
                    }
                }

                if (type == 9) //读取工作电流   90,91,92,93
                {
                    flag = true;
                    times = 0;
                    sendData = "5aa5000200050011";
                    
                    while (flag && (times < checkTimes))
                    {
                        times++;
                        recv = SerialPortRead(sendData + CreateCheck(sendData));
                        recvRe = recv.Split(' ');
                        //异常数据，当发送失败响应数据：80 05
                        if (recvRe.Length == 21 && recvRe[0] + recvRe[1] == "5AA5")
                            flag = false;
                    }

                    if (flag)
                    {
                        if (serialPort.IsOpen)
                        {
                            if (ClosePort() == true)
                            {
                                isReadComValueOK = false;
                                COMButtonConnect.Text = "连接";
                            }
                        }
                        ConnectCom.IsEnabled = true;
                        Close_serial();
                        Information("串口异常9");
                        return false;
                    }
                    // Each pair is a 16-bit raw value multiplied by the constant and rounded to
                    // two decimals. For example, 0x07D0 = 2000 gives 1.6118, shown as "1.61".
                    double currt = (Convert.ToInt32(recvRe[8] + recvRe[9], 16)) * 0.0008059;
                    ElectricCur1.Text = Math.Round(currt, 2).ToString();
                    currt = (Convert.ToInt32(recvRe[10] + recvRe[11], 16)) * 0.0008059;
                    ElectricCur2.Text = Math.Round(currt, 2).ToString();
                    currt = (Convert.ToInt32(recvRe[12] + recvRe[13], 16)) * 0.0008059;
                    ElectricCur3.Text = Math.Round(currt, 2).ToString();
                    currt = (Convert.ToInt32(recvRe[14] + recvRe[15], 16)) * 0.0008059;
                    ElectricCur4.Text = Math.Round(currt, 2).ToString();

                    // Raw 16-bit value compared against temp below, without scaling.
                    currt = Convert.ToInt32(recvRe[16] + recvRe[17], 16);

                    // Temperature is the position in temp, starting at 1. The index advances while
                    // the reading is below the entry and not at the end of the table. Example: a
                    // reading of 2200 passes 2244 and 2217 and stops at 2190, showing "3度".
                    // Readings at or above 2244 show "1度", and readings below 654, a hot device,
                    // show the end of the table, "65度".
                    int value_temp = 1;

                    while (value_temp < temp.Length - 1 && currt < temp[value_temp])
                    {
                        value_temp++;
                    }
                    CurTemp.Text = Convert.ToString(value_temp) + "度";




                }

                if (type == 10)//读激光器状态 4光耦 温度报警信号等等 20H包含owen
                {
                    flag = true;
                    times = 0;
                    sendData = "5aa5000200088000";
            
                    while (flag && (times < checkTimes))
                    {
                        times++;
                        recv = SerialPortRead(sendData + CreateCheck(sendData));
                        recvRe = recv.Split(' ');
                        if (recvRe.Length == 27 && recvRe[0] + recvRe[1] == "5AA5")
                            flag = false;
                    }

                    if (flag)
                    {
                        if (serialPort.IsOpen)
                        {
                            if (ClosePort() == true)
                            {

                                isReadComValueOK = false;
                                COMButtonConnect.Text = "连接";
                            }
                        }
                        ConnectCom.IsEnabled = true;
                        Close_serial();
                        Information("串口异常10");
                        return false;
                    }


                    string recV = recvRe[8] + recvRe[9];
                    CPLDValue.Text = recV;
                    // The status word is parsed back from the text just shown. With base 16,
                    // Convert.ToInt16 reads values with the top bit set, such as FFFF, as negative
                    // numbers, and the low-bit tests below still see the same bits.
                    int cpldStatus = Convert.ToInt16(CPLDValue.Text, 16);
                    recV = recvRe[18] + recvRe[19];
                    // Pulse width is a 16-bit pair shown as is.
                    CurPulse.Text = (Convert.ToInt32(recV, 16)).ToString() + "(ns)";
                    recV = recvRe[20] + recvRe[21];
                    // A zero period leaves the frequency text as it was. Otherwise the frequency
                    // is 1,000,000 / (period × 20) kHz: a period of 500 gives 100.0, the inverse
                    // of the 50000 / frequency that GetOPSendData type 3 sends.
                    int period = Convert.ToInt32(recV, 16);
                    if (period != 0)
                        Curfrequency.Text = (string.Format("{0:N1}", ((1000000.0) / (period * 20.0)))) + "(KHz)";
                    recV = recvRe[22] + recvRe[23];
                    // The pair over 255 as a percentage, rounded to three decimals; 128 gives
                    // 50.196%.
                    CurPower.Text = (Math.Round((Convert.ToInt32(recV, 16) / 255.0) * (100.0), 3)).ToString() + "%";

                    // Each lamp turns red when its bit is set and grey otherwise; a status of
                    // 0x3010 lights PD1, MO and BS.
                    if ((cpldStatus & 0x0010) == 0x0010)//红灯PD1
                    {
                        Led_pd1.Fill = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        Led_pd1.Fill = System.Windows.Media.Brushes.Gray;
                    }

                    if ((cpldStatus & 0x0020) == 0x0020)//红灯PD2
                    {
                        Led_pd2.Fill = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        Led_pd2.Fill = System.Windows.Media.Brushes.Gray;
                    }

                    if ((cpldStatus & 0x0040) == 0x0040)//红灯TP1
                    {
                        Led_tp1.Fill = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        Led_tp1.Fill = System.Windows.Media.Brushes.Gray;
                    }

                    if ((cpldStatus & 0x0080) == 0x0080)//红灯TP2
                    {
                        Led_tp2.Fill = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        Led_tp2.Fill = System.Windows.Media.Brushes.Gray;
                    }



                    if ((cpldStatus & 0x0200) == 0x0200)//红灯
                    {
                        Led_red_light.Fill = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        Led_red_light.Fill = System.Windows.Media.Brushes.Gray;
                    }


                    if ((cpldStatus & 0x1000) == 0x1000)//红灯P18
                    {
                        Led_mo.Fill = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        Led_mo.Fill = System.Windows.Media.Brushes.Gray;
                    }

                    if ((cpldStatus & 0x2000) == 0x2000)//红灯P19
                    {
                        Led_bo.Fill = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        Led_bo.Fill = System.Windows.Media.Brushes.Gray;
                    }

                }

                if (type == 11)//读ＭＣＵ状态; 灯只能实现激光器出现故障，不能判断故障类型
                {
                    flag = true;
                    times = 0;
                    sendData = "5aa5000200010000";
                   
                    while (flag && (times < checkTimes))
                    {
                        times++;

                        recv = SerialPortRead(sendData + CreateCheck(sendData));
                        recvRe = recv.Split(' ');
                        if (recvRe.Length == 13 && recvRe[0] + recvRe[1] == "5AA5")
                            flag = false;
                    }

                    if (flag)
                    {
                        // Unlike the other groups, this one also shows a message box. It is one of
                        // the reads made by the clock-tick poll, so a device that stops answering
                        // during polling raises this dialog before the port is closed and polling
                        // ends.
                        MessageBox.Show("串口异常11！激光器是否开启，或者重新插拔电脑串口线");
                        if (serialPort.IsOpen)
                        {
                            if (ClosePort() == true)
                            {
                                isReadComValueOK = false;
                                COMButtonConnect.Text = "连接";
                            }
                        }
                        ConnectCom.IsEnabled = true;
                        Close_serial();
                        Information("串口异常11");
                        return false;
                    }
                    MCUValue.Text = (recvRe[8] + recvRe[9]);

                    int mcuStatus = Convert.ToInt16(MCUValue.Text, 16);
                    if ((mcuStatus & 0x0004) == 0x0004)
                    {
                        Led_mcu_config.Fill = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        Led_mcu_config.Fill = System.Windows.Media.Brushes.Gray;
                    }

                    if ((mcuStatus & 0x0008) == 0x0008)//CPLD
                    {
                        Led_cpld_config.Fill = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        Led_cpld_config.Fill = System.Windows.Media.Brushes.Gray;
                    }
                    if ((mcuStatus & 0x0010) == 0x0010)
                    {
                        Led_rtc.Fill = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        Led_rtc.Fill = System.Windows.Media.Brushes.Gray;
                    }
                    if ((mcuStatus & 0x0020) == 0x0020)
                    {
                        Led_cs.Fill = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        Led_cs.Fill = System.Windows.Media.Brushes.Gray;
                    }
                    if ((mcuStatus & 0x0040) == 0x0040)
                    {
                        Led_dl.Fill = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        Led_dl.Fill = System.Windows.Media.Brushes.Gray;
                    }

                    // Any of the four bits in 0x0F00 lights the same lamp, so the lamp does not
                    // show which of them was set.
                    if ((mcuStatus & 0x0F00) != 0x0)
                    {
                        Ld_vol.Fill = System.Windows.Media.Brushes.Red;
                    }
                    else
                    {
                        Ld_vol.Fill = System.Windows.Media.Brushes.Gray;
                    }


                }

                if (type == 12)//读占空比 2022/11/05add
                {
                    flag = true;
                    times = 0;
                    sendData = "5aa500020001802D";
                    
                    while (flag && (times < checkTimes))
                    {
                        times++;
                        recv = SerialPortRead(sendData + CreateCheck(sendData));
                        recvRe = recv.Split(' ');
                        // An empty reply splits into one token and only counts as a failed
                        // attempt. Any reply with the header is accepted, whatever its length.
                        if(recvRe.Length==1)//最后一次发送0x2d  读不到占空比
                        {

                        }
                        else if(recvRe[0]+recvRe[1]=="5AA5")
                        {
                           cmdHead= recvRe[0] + recvRe[1];
                            flag = false;
                        }
                    }

                    if (flag)
                    {
                        if (serialPort.IsOpen)
                        {
                            if (ClosePort() == true)
                            {
                                isReadComValueOK = false;
                                COMButtonConnect.Text = "连接";
                            }
                        }
                        ConnectCom.IsEnabled = true;
                        Close_serial();
                        Information("串口异常3");
                        return false;
                    }

                    // Byte 9 as a percentage of 255. GetOPSendData type 13 sends the reverse,
                    // truncated: 50 becomes 127.5, is sent as 127, and reads back as 49.8.
                    Dimmer_Val.Value = (Convert.ToInt16(recvRe[9], 16))*100/255.0;
                    return true;

                    
                   }

                return true;
            }
            catch (System.Exception ex)
            {
                // Any parse or index error ends here with false and no status message. Unlike the
                // retry failures, it leaves the port and the connect button as they are.
                return false;
            }
        }

        

        /// <summary>
        /// Closes the port again after ClosePort and resets the button text, without touching
        /// isReadComValueOK. SerialPort.Close on an already closed port does nothing, so the
        /// repeated close in the failure paths has no further effect.
        /// </summary>
        private void Close_serial()
        {
            serialPort.Close();
            COMButtonConnect.Text = "连接";
        }

        /// <summary>
        /// One poll, in order: control and switch state, currents and temperature, CPLD status,
        /// then MCU status. The results are ignored, so after one read fails and closes the port,
        /// the remaining ones still run; their transfers then end at once in SerialPortRead's
        /// send-side catch.
        /// </summary>
        private void TimerShowUI()
        {
            InitReadLaserValueToUI(8);
            InitReadLaserValueToUI(9);//读工作电流
            InitReadLaserValueToUI(10);
            InitReadLaserValueToUI(11);//读取灯的状态
        }

        /// <summary>
        /// Builds the write frame for one parameter group from the form: 1 the three reference
        /// values, 2 the LD1/LD2 table, 3 the LD3 balance values, 4 the SN, 5 the device clock.
        /// Each frame is a fixed 16-character prefix followed by the data digits; the caller
        /// appends CreateCheck. Types 4 and 5 show why and return an empty string when the input is
        /// rejected, and a type not listed returns an empty string.
        /// </summary>
        private string GetSendData(int type)
        {
            string sendData = "";
            if (type == 1)//1.设置出厂配置
            {
              sendData = "5aa5000100030054";
              // Written as raw 16-bit values, unscaled, the same form in which the type 1 read
              // takes them.
              sendData += DoubleTo4String(Ld1_max_curr.Value);
              sendData += DoubleTo4String(Ld2_max_curr.Value);
              sendData += DoubleTo4String(Ld3_max_curr.Value);
            }
            else if (type == 2)//2.电流参数值设置 更改此处地方的发送码 范围0--255
            {
                sendData = "5aa500010010800c";
                // Dividing by the scale factor and adding 0.5 rounds back to the raw byte: with a
                // factor of 2.0, 200 becomes 100.5, truncated to 100, "64". The field order must
                // match the offsets the type 2 read uses.
                sendData += DoubleTo2String(Ld2_pre_curr.Value / m_ElectricTwo + 0.5);
                sendData += DoubleTo2String(Ld1_Save_Time.Value);

                sendData += DoubleTo2String(Ld2_5NS_curr.Value / m_ElectricTwo + 0.5);
                sendData += DoubleTo2String(Ld1_5NS_curr.Value / m_ElectricOne + 0.5);

                sendData += DoubleTo2String(Ld2_10NS_curr.Value / m_ElectricTwo + 0.5);
                sendData += DoubleTo2String(Ld1_10NS_curr.Value / m_ElectricOne + 0.5);

                sendData += DoubleTo2String(Ld2_20NS_curr.Value / m_ElectricTwo + 0.5);
                sendData += DoubleTo2String(Ld1_20NS_curr.Value / m_ElectricOne + 0.5);

                sendData += DoubleTo2String(Ld2_30NS_curr.Value / m_ElectricTwo + 0.5);
                sendData += DoubleTo2String(Ld1_30NS_curr.Value / m_ElectricOne + 0.5);

                sendData += DoubleTo2String(Ld2_40NS_curr.Value / m_ElectricTwo + 0.5);
                sendData += DoubleTo2String(Ld1_40NS_curr.Value / m_ElectricOne + 0.5);

                sendData += DoubleTo2String(Ld2_50NS_curr.Value / m_ElectricTwo + 0.5);
                sendData += DoubleTo2String(Ld1_50NS_curr.Value / m_ElectricOne + 0.5);

                sendData += DoubleTo2String(Ld2_60NS_curr.Value / m_ElectricTwo + 0.5);
                sendData += DoubleTo2String(Ld1_60NS_curr.Value / m_ElectricOne + 0.5);

                sendData += DoubleTo2String(Ld2_80NS_curr.Value / m_ElectricTwo + 0.5);
                sendData += DoubleTo2String(Ld1_80NS_curr.Value / m_ElectricOne + 0.5);

                sendData += DoubleTo2String(Ld2_100NS_curr.Value / m_ElectricTwo + 0.5);
                sendData += DoubleTo2String(Ld1_100NS_curr.Value / m_ElectricOne + 0.5);

                sendData += DoubleTo2String(Ld2_150NS_curr.Value / m_ElectricTwo + 0.5);
                sendData += DoubleTo2String(Ld1_150NS_curr.Value / m_ElectricOne + 0.5);

                sendData += DoubleTo2String(Ld2_200NS_curr.Value / m_ElectricTwo + 0.5);
                sendData += DoubleTo2String(Ld1_200NS_curr.Value / m_ElectricOne + 0.5);

                sendData += DoubleTo2String(Ld2_250NS_curr.Value / m_ElectricTwo + 0.5);
                sendData += DoubleTo2String(Ld1_250NS_curr.Value / m_ElectricOne + 0.5);

                sendData += DoubleTo2String(Ld2_300NS_curr.Value / m_ElectricTwo + 0.5);
                sendData += DoubleTo2String(Ld1_300NS_curr.Value / m_ElectricOne + 0.5);

                //350NS比较特殊，由于SET350NS_CURRENT数据量有要求，需要用到两个字节，其他通道用一个字节
                sendData += DoubleTo4String(Ld1_350NS_curr.Value);

                // Filler byte at offset 38, which the type 2 read skips.
                sendData += "00";
                sendData += DoubleTo2String(Ld1_400NS_curr.Value / m_ElectricOne + 0.5);
            }
            else if (type == 3)//3.110 平衡电流7,8,9 电流点设1-100--200mA等等
            {
                sendData = "5aa500010003801c";
                // Each value takes the low byte of a 16-bit word with a zero high byte, the layout
                // the type 3 read expects.
                sendData += "00";
                sendData += DoubleTo2String(Ld3_pre_curr.Value / m_ElectricThree + 0.5);
                sendData += "00";
                sendData += DoubleTo2String(Ld3_pct1_curr.Value / m_ElectricThree + 0.5);
                sendData += "00";
                sendData += DoubleTo2String(Ld3_pct100_curr.Value / m_ElectricThree + 0.5);
            }
            else if (type == 4)//设置SN下发数据
            {
                sendData = "5aa5000100080040";
                string str = CurSN.Text;
                string str1 = "";
                // Only 8 to 14 characters are accepted, because the frame has room for 14 bytes of
                // SN.
                if (str.Length < 8 || str.Length > 14)
                {
                    Information("SN号为8位到14位");
                    return "";
                }

                // Each character becomes its ASCII byte; Encoding.ASCII turns characters outside
                // ASCII into '?' (0x3F).
                byte[] buf = Encoding.ASCII.GetBytes(str.ToCharArray());
                foreach (byte item in buf)
                {
                    str1 += Convert.ToString(item, 16).ToUpper() + " ";
                }
                str1 = str1.Replace(" ", "");
                // The hex is padded with zeros to 28 digits, filling the 14-byte field, and
                // followed by a four-digit length. With at most 14 characters, the length is one
                // hex digit after "000". For example, an 8-character SN gives 16 digits, 12 zeros
                // of padding and "0008".
                str1 = str1.PadRight(28, '0');
                string len = "000" + String.Format("{0:X}", CurSN.Text.Length);
                str1 += len;
                sendData += str1;
            }



            else if (type == 5)//2.设置当前时间上负数据
            {
                sendData = "5aa5000100040030";
                try
                {
                    string curtime = CurTime.Text;
                    // The length limits reject empty or plainly malformed text before parsing.
                    // Convert.ToDateTime then parses with the current culture and throws on
                    // anything it cannot read, which the catch below handles.
                    if (curtime.Length < 9 || curtime.Length > 30)
                    {

                        Information("当前时间格式错误");
                        return "";
                    }
                    DateTime dttime = Convert.ToDateTime(curtime);
                    // Year and seconds go as four hex digits and the other parts as two, the same
                    // layout the type 5 read decodes.
                    sendData += DoubleTo4String(dttime.Year);
                    sendData += DoubleTo2String(dttime.Month);
                    sendData += DoubleTo2String(dttime.Day);
                    sendData += DoubleTo2String(dttime.Hour);
                    sendData += DoubleTo2String(dttime.Minute);
                    sendData += DoubleTo4String(dttime.Second);
                }
                catch (System.Exception ex)
                {
                    Information("当前时间格式异常！");
                    sendData = "";
                    return "";
                }
            }
            return sendData;
        }

        /// <summary>
        /// 16进制格式字符串转ASCII字符串
        /// </summary>
        /// <param name="text">16进制字符串以空格分割</param>
        /// <returns>ASCII字符串</returns>
        private string HexToString(string text)
        {
            string rText = "";
            text = text.Trim();
            List<byte> tempBytes = new List<byte>();
            // Empty entries are dropped, so repeated or trailing spaces make no difference. A
            // token that is not hex throws out of this method.
            string[] tempText = text.Split(" ".ToArray(), StringSplitOptions.RemoveEmptyEntries);
            foreach (var item in tempText)
            {
                tempBytes.Add(Convert.ToByte(item, 16));
            }
            //把byte数组转换为字符串
            rText = Encoding.ASCII.GetString(tempBytes.ToArray());
            return rText; 
        }




        /// <summary>
        /// 仅仅发送
        /// </summary>
        private void SerialPortWriteTwo(string sendData)
        {
            serialPort.DiscardOutBuffer();//清空驱动程序的输出缓冲区
            serialPort.DiscardInBuffer();//清空驱动程序的输入缓冲区
            sendData = sendData.ToLower();
            byte[] sendBuf = null;
            try
            {
                sendData = sendData.Replace(" ", "");
                sendData = sendData.Replace("\r", "");
                sendData = sendData.Replace("\n", "");

                if (sendData.Length == 1)//文本框的长度用0补充成双数
                {
                    sendData = "0" + sendData;
                }
                else if (sendData.Length % 2 != 0)//切成双数
                {

                    sendData = sendData.Remove(sendData.Length - 1, 1);
                }
                List<string> sendList = new List<string>();

                for (int i = 0; i < sendData.Length; i += 2)//两位两位切，存入byte数组
                {
                    sendList.Add(sendData.Substring(i, 2));//切取字符串
                }
                sendBuf = new byte[sendList.Count];//创建byte
                for (int i = 0; i < sendList.Count; i++)
                {
                    sendBuf[i] = (byte)(Convert.ToInt32(sendList[i], 16));//将切取出来的字符串转换为十六进制，再转换为byte
                }
            }
            catch { Information("无法转为16进制时，出现异常"); return; }

            try
            {

                int times = sendBuf.Length / 1000;//通过传送的长度除以1000 用于保证byte对象
                for (int i = 0; i < times; i++)
                {
                    serialPort.Write(sendBuf, i * 1000, 1000);//一次发送1000字节
                }
                if (sendBuf.Length % 1000 != 0)//i sendbuf是byte数组
                {
                    serialPort.Write(sendBuf, times * 1000, sendBuf.Length % 1000);//发送剩余字节
                }

            }
            catch { Information("如果无法发送，产生异常"); return; }

        }

        /// <summary>
        /// 发送，不会阻塞线程
        /// </summary>
        private bool SerialPortWrite(string textData)
        {
            SerialPortWrite(textData, false);
            return false;
        }
        private bool SerialPortWrite(string textData, bool reportEnable)
        {
            if (serialPort == null)
            {
                return false;
            }
            if (!serialPort.IsOpen)
            {
                Alert("串口未打开，无法操作激光器。");
                return false;
            }
            try
            {
                serialPort.Write(textData + "\n");
            }
            catch (Exception e)
            {
                Alert(e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 有阻塞式的发送数据
        /// </summary>
        private string SerialPortRead(string sendData,bool isDoevent=true)  //isDoevent 实时更新用户的用户界面 为false测试发现占用资源很少
        {
            // Every request and reply goes through here under one lock. Monitor locks are
            // re-entrant on the same thread, so a click handler run by DoEvents during a wait on
            // the UI thread is not held back by this lock; the wait below then gives up its
            // attempt.
            lock (this)
            {
                // Numbers this transfer before anything is sent. A nested transfer started through
                // DoEvents increments the counter, which the wait loop below compares against.
                int transfer = ++m_transferCount;
                // The input is hex text. Case is folded, and spaces and line breaks are removed
                // before the digits are paired.
                sendData = sendData.ToLower();
                byte[] sendBuf = null;
                string recv;
                try
                {
                    // Clearing both buffers first drops any late reply from an earlier attempt, so
                    // the bytes read below belong to this request.
                    serialPort.DiscardOutBuffer();//清空驱动程序的输出缓冲区
                    serialPort.DiscardInBuffer();//清空驱动程序的输入缓冲区
                    sendData = sendData.Replace(" ", "");
                    sendData = sendData.Replace("\r", "");
                    sendData = sendData.Replace("\n", "");


                    // A single digit gets a leading zero, and any other odd length loses its last
                    // digit: "5aa" becomes "5a".
                    if (sendData.Length == 1)//文本框的长度用0补充成双数
                    {
                        sendData = "0" + sendData;
                    }
                    else if (sendData.Length % 2 != 0)//切成双数
                    {

                        sendData = sendData.Remove(sendData.Length - 1, 1);
                    }
                    List<string> sendList = new List<string>();

                    for (int i = 0; i < sendData.Length; i += 2)//两位两位切，存入byte数组
                    {
                        sendList.Add(sendData.Substring(i, 2));//切取字符串
                    }
                    sendBuf = new byte[sendList.Count];//创建byte数组
                    for (int i = 0; i < sendList.Count; i++)
                    {
                        // A pair that is not hex throws here, and the transfer returns an empty
                        // string after a status message.
                        sendBuf[i] = (byte)(Convert.ToInt32(sendList[i], 16));//将切取出来的字符串转换为十六进制，再转换为byte
                    }
                }
                catch { Information("无法转为16进制时，出现异常"); return ""; }
                try
                {

                    // Writes in 1000-byte chunks and then the remainder. The frames built in this
                    // class are well under 1000 bytes, so each goes out in one Write.
                    int times = sendBuf.Length / 1000;//通过传送的长度除以1000 用于保证byte对象
                    for (int i = 0; i < times; i++)
                    {
                        serialPort.Write(sendBuf, i * 1000, 1000);//一次发送1000字节
                    }
                    if (sendBuf.Length % 1000 != 0)//i sendbuf是byte数组
                    {
                        serialPort.Write(sendBuf, times * 1000, sendBuf.Length % 1000);//发送剩余字节
                    }
                }
                catch
                {
                    Information("如果无法发送，产生异常");
                    return "";

                }

                Thread.Sleep(30);//通过测试发现代码镜像在开发板的内存里，而且实时的响应  所以需要这个延时
                #region   20211011修改 接收区

                recv = "";
                try
                {
                    // dt2 is set once before the loop, so the 200 ms limit counts from the first
                    // poll. On timeout the method returns an empty string, and every caller treats
                    // that as a failed attempt. So does a reply without the 5A A5 header, such as
                    // an error frame, which a write would otherwise count as applied.
                    DateTime dt1 = DateTime.Now;
                    DateTime dt2 = DateTime.Now;
                    // Six characters is two bytes in the "XX " form, so the loop ends as soon as
                    // two bytes are in. Callers that need a whole frame check the token count
                    // themselves and retry.
                    while (recv.Length < 6)
                    {
                        Thread.Sleep(20);//通过测试发现代码镜像在开发板的内存里，而且实时的响应  所以需要这个延时
                        if (isDoevent == true)
                            DoEvents(); //实时更新用户的用户界面
                        // A handler that made a transfer inside DoEvents has discarded this one's
                        // buffers and may have read its reply, so this attempt fails and the
                        // caller retries it.
                        if (transfer != m_transferCount)
                            return "";

                        dt1 = DateTime.Now;
                        if ((dt1 - dt2).TotalMilliseconds > 200)//超时解决发送给激光器的数据不能及时响应
                        {
                            return "";
                        }

                        // Each pass adds the bytes read in that pass to those of earlier passes,
                        // so a reply that arrives in pieces is kept whole.
                        byte[] ReDatas = new byte[serialPort.BytesToRead];//创建byte数组 为读取的字节
                        serialPort.Read(ReDatas, 0, ReDatas.Length);//读取端口的值
                        StringBuilder sb = new StringBuilder();
                        for (int i = 0; i < ReDatas.Length; i++)
                        {
                            // Each byte becomes two upper-case hex digits and a space. That is why
                            // callers compare joined tokens with "5AA5" and why every reply ends
                            // in a space.
                            sb.AppendFormat("{0:X2} ", ReDatas[i]);
                        }
                        recv += sb.ToString();
                        sb.Clear();
                    }
                    return recv.StartsWith("5A A5") ? recv : "";
                }
                catch (Exception ex)
                {
                    // A read error returns whatever was collected, without the header check
                    // applied above.
                    return recv;
                }
                #endregion
            }
        }

        /// <summary>
        /// 调用QAPP.DOEVENT才会实时显示静态区 所以在阻塞式的发送数据中需要调用 实时更新静态区 ，而且WHILE语句不会影响 静态区
        /// </summary>
        public static void DoEvents()
        {
            DispatcherFrame frame = new DispatcherFrame();

            // Queued at Background priority, below input and rendering, so ExitFrames runs only
            // after the work already waiting has been handled. It then ends the nested frame and
            // PushFrame returns. Clicks and timer ticks can therefore run inside this call, which
            // the lock and transfer counter in SerialPortRead account for.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrames), frame);

            // PushFrame throws InvalidOperationException when the dispatcher is shutting down or
            // its processing is suspended. The wait then continues without pumping.
            try { Dispatcher.PushFrame(frame); }

            catch (InvalidOperationException) { }
        }
        private static object ExitFrames(object frame)
        {
            ((DispatcherFrame)frame).Continue = false;
            return null;
        }


        #region 校验算法
        /// <summary>
        /// Checksum of a hex command string: the text is cut into four-digit groups, each group is
        /// read as a 16-bit value and all are summed. Worked example for "5aa5000200030054": 0x5AA5
        /// + 0x0002 + 0x0003 + 0x0054 = 23205 + 2 + 3 + 84 = 23294 = 0x5AFE, so "5AFE" is appended.
        /// A trailing group shorter than four digits adds only its first digit. Only the low 16 bits
        /// of the sum are kept, so the result is always four characters.
        /// </summary>
        public string CreateCheck(string Data)
        {
            //计算字符串长度
            int DataLength = Data.Length / 4;
            // 定义校验和变量
            int CheckSum = 0;
            //计算校验和
            for (int i = 0; i < DataLength; i++)
                CheckSum = CheckSum + Convert.ToInt32("0x" + Data.Substring((i) * 4, 4), 16);
            //余数判别
            if (DataLength * 4 < Data.Length) CheckSum = CheckSum + Convert.ToInt32("0x" + Data.Substring(DataLength * 4, 1), 16);
            //计算结果（转换成hex用于显示）
            string Result = (CheckSum & 0xFFFF).ToString("x").ToUpper();
            //不足4位前补0
            while (Result.Length < 4)
                Result = "0" + Result;
            return Result;
        }
        #endregion

      



        #region  闪存操作
        /// <summary>
        /// Sends a single command frame and reports success once a reply with the 5A A5 header
        /// arrives.
        /// </summary>
        private void LockFlash_Click(object sender, RoutedEventArgs e)
        {
            if (serialPort.IsOpen == false)
            {
                MessageBox.Show("串口没有打开");
                return;
            }
            int times = 0;
            bool flag = true;
            string recv = "";
            string sendData = "5AA500030010800c";//写入内存
            LockFlash.IsEnabled = false;
            while (flag && (times < checkTimes))
            {
                times++;
                recv = SerialPortRead(sendData + CreateCheck(sendData));
                // Same success test as the other writes: any answered frame with the header ends
                // the retries.
                if (recv.Length > 5) flag = false;
            }
            if (flag)
            {
                LockFlash.IsEnabled = true;

                Information("3级电流参数写入异常");
                return;
            }
            {
                Information("电流参数值已经锁存到flash");
                LockFlash.IsEnabled = true;
            }
        }
        #endregion

        /// <summary>
        /// Right-click refresh of the port list, without the found-ports message.
        /// </summary>
        private void ConnectCom_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            FindPorts(0);
        }

        /// <summary>
        /// Resets the four status labels to red light off, PD valid, and MO and BS invalid. The
        /// toggle handlers decide what to send from these texts, so until a type 8 poll overwrites
        /// them, a click acts on these defaults.
        /// </summary>
        private void ShowUIIsEnabled(bool flag)
        {
            Brush color;
            if (flag == false)
                color = new SolidColorBrush(Color.FromRgb(0xa9, 0xa9, 0xa9));
            else
                color = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0xff));

            if (flag==false)
            {
                SettingPowerButton.Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
                SettingfrequencyB.Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
                ButtonSettingPulse.Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
                RedLight.Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
                PDOk.Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
                Pin18OK.Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
                Pin19OK.Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
            }
            else
            {
                SettingPowerButton.Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
                SettingfrequencyB.Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
                ButtonSettingPulse.Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
                RedLight.Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
                PDOk.Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
                Pin18OK.Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
                Pin19OK.Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
            }
            RedLightText.Text = "当前红光为关";
            PDOKText.Text = "当前PD有效";
            Pin18OKText.Text = "当前MO无效";
            Pin19OKText.Text = "当前BS无效";
        }

        /// <summary>
        /// Builds the frame for a single switch or setting. For the switch types, flag chooses 0001
        /// or 0000; the value types ignore it. The caller appends CreateCheck, and a type not
        /// listed returns an empty string.
        /// </summary>
        private string GetOPSendData(int type,bool flag)
        {
            string sendData = "";
            if (type == 1)
            {
                sendData = "5aa5000100018020";
                if (flag)
                    sendData += "0001";
                else
                    sendData += "0000";
            }
            if (type == 2)
            {
                sendData = "5aa5000100018021";
                sendData += "00";
                sendData += DoubleTo2String(SettingPower.Value);
            }
            if (type == 3)
            {
                sendData = "5aa5000100018022";
                // The period is 50000 / frequency, rounded by the 0.5 and the truncating cast: 100
                // gives 500, "01F4", which the type 10 read turns back into 100.0 kHz.
                sendData += DoubleTo4String(50000/Settingfrequency.Value+0.5);
            }
            if (type == 4)
            {
                sendData = "5aa5000100018023";
                sendData += DoubleTo4String(SettingPulse.Value);
            }

            if (type == 5)//1.RedLight
            {
                sendData = "5aa5000100018027";
                if (flag)
                    sendData += "0001";
                else
                    sendData += "0000";
            }
            if (type == 6)//2.PD
            {
                sendData = "5aa5000100018026";
                if (flag)
                    sendData += "0001";//无效化PD
                else
                    sendData += "0000";//正常比较PD
            }
            if (type == 7)//3.Pin18
            {
                sendData = "5aa5000100018024";
                if (flag)
                    sendData += "0001";
                else
                    sendData += "0000";
            }
            if (type == 8)//4.Pin19
            {
                sendData = "5aa5000100018025";
                if (flag)
                    sendData += "0001";
                else
                    sendData += "0000";
            }
            if (type == 9)//5.StopNow
            {
                sendData = "5aa500010001802b";
                if (flag)
                    sendData += "0001";//STOP_NOW_EN_ 1表示清除 00表示正常
                else
                    sendData += "0000";

            }

            if (type == 10)//参考值Setting_Power--Setting_frequency--Setting_Pulse
            {
                sendData = "5aa5000100038021";
                sendData += "00";
                sendData += DoubleTo2String(SettingPower.Value);

                // This combined frame has no 0.5, so the period is truncated: a frequency of 300
                // gives 166.67, sent as 166.
                sendData += DoubleTo4String(50000/Settingfrequency.Value);
                sendData += DoubleTo4String(SettingPulse.Value);
            }


            if (type == 11)//三联光耦 20H内存
            {
                sendData = "5aa500010005802400000000000000000000";
            }
            if (type == 12)
            {
                sendData = "5aa5000100018029";
                if (flag)
                    sendData += "0001";
                else
                    sendData += "0000";
            }

            if (type == 13)
            {
                sendData = "5aa5000100010057";
                sendData += "00";
                sendData += DoubleTo2String(Dimmer_Val.Value*255/100.0); 
            }
           
            return sendData;
        }


        /// <summary>
        /// Toggles between external and internal control, deciding from the label text which mode
        /// to request: when external is shown, it sends 0001. The label and colour change only
        /// after a reply, and the next type 8 poll replaces them with what the device reports. The
        /// button stays disabled until the transfer ends either way.
        /// </summary>
        private void OutControl_Click(object sender, RoutedEventArgs e)
        {
            if (serialPort.IsOpen == false)
            {
                MessageBox.Show("串口没有打开");
                return;
            }
            string sendData="";
            int times = 0;
            bool flag = true;
            string recv = "";
            OutControl.IsEnabled = false;
            if (OutControlText.Text == "当前为外控模式")
            {
                sendData = GetOPSendData(1, true);
                while (flag && (times < checkTimes))
                {
                    times++;
                    recv = SerialPortRead(sendData + CreateCheck(sendData));
                    if (recv.Length > 5) flag = false;

                }
                if (flag)
                {
                    OutControl.IsEnabled = true;
                    Information("当前为内控模式写入异常");
                    return;
                }
                OutControlText.Text = "当前为内控模式";
                OutControl.Foreground = new SolidColorBrush(Color.FromRgb(0xff, 0x00, 0x00));
            }
            else
            {
                sendData = GetOPSendData(1, false);
                while (flag && (times < checkTimes))
                {
                    times++;
                    recv = SerialPortRead(sendData + CreateCheck(sendData));
                    if (recv.Length > 5) flag = false;

                }
                if (flag)
                {
                    OutControl.IsEnabled = true;
                    Information("当前为外控模式写入异常");
                    return;
                }
                OutControlText.Text = "当前为外控模式";
                OutControl.Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
            }

            OutControl.IsEnabled = true;
        }

        private bool CloseRedlightStopNowPD()
        {
            return true;
        }

        /// <summary>
        /// Sends the power value as one byte after a zero byte. Values over 255 keep only their low
        /// byte, per DoubleTo2String.
        /// </summary>
        private void SettingPowerButton_Click(object sender, RoutedEventArgs e)
        {
            if (serialPort.IsOpen == false)
            {
                MessageBox.Show("串口没有打开");
                return;
            }
            int times = 0;
            bool flag = true;
            string recv = "";
            string sendData = GetOPSendData(2, false);
            while (flag && (times < checkTimes))
            {
                times++;
                recv = SerialPortRead(sendData + CreateCheck(sendData));
                if (recv.Length > 5) flag = false;

            }
            if (flag)
            {
                
                Information("设置功率写入异常");
                return;
            }
            Information("功率设置成功");
        }

        /// <summary>
        /// Writes the dimmer percentage, then reads it back with type 12 so the slider shows the
        /// truncated value the device stores; 50 comes back as 49.8.
        /// </summary>
        private void Dimmer_Click(object sender, RoutedEventArgs e)
        {
            if (serialPort.IsOpen == false)
            {
                MessageBox.Show("串口没有打开");
                return;
            }
            int times = 0;
            bool flag = true;
            string recv = "";
            string sendData = GetOPSendData(13, false);
            while (flag && (times < checkTimes))
            {
                times++;
                recv = SerialPortRead(sendData + CreateCheck(sendData));
                if (recv.Length > 5) flag = false;
            }
            if (flag)
            {

                Information("Dimmer写入异常");
                return;
            }
            InitReadLaserValueToUI(12);
            Information("首脉冲高度设置成功");
        }



        /// <summary>
        /// Sends the period derived from Settingfrequency, using the conversion in GetOPSendData
        /// type 3.
        /// </summary>
        private void SettingfrequencyB_Click(object sender, RoutedEventArgs e)
        {
            if (serialPort.IsOpen == false)
            {
                MessageBox.Show("串口没有打开");
                return;
            }
            int times = 0;
            bool flag = true;
            string recv = "";
            string sendData = GetOPSendData(3, false);
            while (flag && (times < checkTimes))
            {
                times++;
                recv = SerialPortRead(sendData + CreateCheck(sendData));
                if (recv.Length > 5) flag = false;

            }
            if (flag)
            {
                
                Information("设置周期写入异常");
                return;
            }
            Information("频率设置成功");
        }

        /// <summary>
        /// Sends SettingPulse as a four-digit hex value, truncated to an integer.
        /// </summary>
        private void ButtonSettingPulse_Click(object sender, RoutedEventArgs e)
        {
            if (serialPort.IsOpen == false)
            {
                MessageBox.Show("串口没有打开");
                return;
            }
            int times = 0;
            bool flag = true;
            string recv = "";
            string sendData = GetOPSendData(4, false);
            while (flag && (times < checkTimes))
            {
                times++;
                recv = SerialPortRead(sendData + CreateCheck(sendData));
                if (recv.Length > 5) flag = false;

            }
            if (flag)
            {
                
                Information("内控脉宽写入异常");
                return;
            }
            Information("脉宽设置成功");
        }

        /// <summary>
        /// Toggles the red light, using the label text as the current state. The label changes only
        /// when the device answered, and the next type 8 poll replaces it with the device's own
        /// report.
        /// </summary>
        private void RedLight_Click(object sender, RoutedEventArgs e)
        {
            if (serialPort.IsOpen == false)
            {
                MessageBox.Show("串口没有打开");
                return;
            }
            RedLight.IsEnabled = false;
            string sendData;
            int times = 0;
            bool flag = true;
            string recv = "";

            if (RedLightText.Text == "当前红光为关")
            {
                sendData = GetOPSendData(5, true);
                while (flag && (times < checkTimes))
                {
                    times++;
                    recv = SerialPortRead(sendData + CreateCheck(sendData));
                    if (recv.Length > 5) flag = false;

                }
                if (flag)
                {
                    Information("当前红光为关写入异常");
                    RedLight.IsEnabled = true;
                    return;
                }

                RedLightText.Text = "当前红光为开";
                RedLight.Foreground = new SolidColorBrush(Color.FromRgb(0xff, 0x00, 0x00));
            }
            else
            {
                sendData = GetOPSendData(5, false);
                while (flag && (times < checkTimes))
                {
                    times++;
                    recv = SerialPortRead(sendData + CreateCheck(sendData));
                    if (recv.Length > 5) flag = false;

                }
                if (flag)
                {
                    Information("当前红光为开写入异常");
                    RedLight.IsEnabled = true;
                    return;
                }

                RedLightText.Text = "当前红光为关";
                RedLight.Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
            }

            RedLight.IsEnabled = true;  
 
        }

        /// <summary>
        /// Toggles PD checking from the label state and keeps the button disabled until the
        /// transfer ends, whether it succeeds or fails.
        /// </summary>
        private void PDOk_Click(object sender, RoutedEventArgs e)
        {
            if (serialPort.IsOpen == false)
            {
                MessageBox.Show("串口没有打开");
                return;
            }
            string sendData;
            int times = 0;
            bool flag = true;
            string recv = "";
            PDOk.IsEnabled = false;
            if (PDOKText.Text == "当前PD有效") //当前PD有效 发送--》当前PD无效
            {
                sendData = GetOPSendData(6, true);
                while (flag && (times < checkTimes))
                {
                    times++;
                    recv = SerialPortRead(sendData + CreateCheck(sendData));
                    if (recv.Length > 5) flag = false;

                }
                if (flag)
                {
                    PDOk.IsEnabled = true;
                    Information("当前PD无效写入异常");
                    return;
                }
                PDOKText.Text = "当前PD无效";
                PDOk.Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
            }
            else
            {//发送PD有效
                sendData = GetOPSendData(6, false);
                while (flag && (times < checkTimes))
                {
                    times++;
                    recv = SerialPortRead(sendData + CreateCheck(sendData));
                    if (recv.Length > 5) flag = false;

                }
                if (flag)
                {
                    PDOk.IsEnabled = true;
                    Information("当前PD有效入异常");
                    return;
                }
                PDOKText.Text = "当前PD有效";
                PDOk.Foreground = new SolidColorBrush(Color.FromRgb(0xff, 0x00, 0x00));
            }
            PDOk.IsEnabled = true;
        }

        /// <summary>
        /// Clears the alarm by writing 1 and then 0. The 0 is sent only if the 1 was answered, so a
        /// failure between them leaves the 1 written.
        /// </summary>
        private void StopNow_Click(object sender, RoutedEventArgs e)
        {
            if (serialPort.IsOpen == false)
            {
                MessageBox.Show("串口没有打开");
                return;
            }
            string sendData;
            int times = 0;
            bool flag = true;
            string recv = "";


            times = 0;
            flag = true;
            sendData = GetOPSendData(9, true);//报警写1 触发
            while (flag && (times < checkTimes))
            {
                times++;
                recv = SerialPortRead(sendData + CreateCheck(sendData));
                if (recv.Length > 5) flag = false;

            }
            if (flag)
            {
                StopNow.IsEnabled = true;
                Information("清除报警写1异常");
                return;
            }
            times = 0;
            flag = true;
            sendData = GetOPSendData(9, false);//报警写0
            while (flag && (times < checkTimes))
            {
                times++;
                recv = SerialPortRead(sendData + CreateCheck(sendData));
                if (recv.Length > 5) flag = false;
            }
            if (flag)
            {
                StopNow.IsEnabled = true;
                Information("清除报警写0异常");
                return;
            }
            Information("清除报警成功");
        }

        /// <summary>
        /// Toggles MO (P18) from the label state, using the same frame that LaserOn_Test_Click
        /// sends.
        /// </summary>
        private void Pin18OK_Click(object sender, RoutedEventArgs e)
        {
            if (serialPort.IsOpen == false)
            {
                MessageBox.Show("串口没有打开");
                return;
            }
            string sendData;
            int times = 0;
            bool flag = true;
            string recv = "";
            Pin18OK.IsEnabled = false;
            if (Pin18OKText.Text == "当前MO无效")
            {
                flag = true;
                sendData = "";
                times = 0;
              
                    sendData = GetOPSendData(7, true);
                    while (flag && (times < checkTimes))
                    {
                        times++;
                        recv = SerialPortRead(sendData + CreateCheck(sendData));
                        if (recv.Length > 5) flag = false;

                    }
                    if (flag)
                    {
                        Pin18OK.IsEnabled = true;
                        Information("P18无效写入异常");
                        return;
                    }

                    Pin18OKText.Text = "当前MO有效";
                    Pin18OK.Foreground = new SolidColorBrush(Color.FromRgb(0xff, 0x00, 0x00));

            }
            else
            {
                flag = true;
                sendData = "";
                times = 0;
                    sendData = GetOPSendData(7, false);
                    while (flag && (times < checkTimes))
                    {
                        times++;
                        recv = SerialPortRead(sendData + CreateCheck(sendData));
                        if (recv.Length > 5) flag = false;

                    }
                    if (flag)
                    {
                        Pin18OK.IsEnabled = true;
                        Information("当前MO无效写入异常");
                        return;
                    }

                    Pin18OKText.Text = "当前MO无效";
                    Pin18OK.Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
            }
            Pin18OK.IsEnabled = true;
        }

        /// <summary>
        /// Enabling BS first sends the combined power, period and pulse frame (type 10), and the BS
        /// enable goes out only if that frame was answered. Disabling sends only the BS frame.
        /// </summary>
        private void Pin19OK_Click(object sender, RoutedEventArgs e)
        {
            if (serialPort.IsOpen == false)
            {
                MessageBox.Show("串口没有打开");
                return;
            }
            string sendData;
            int times = 0;
            bool flag = true;
            string recv = "";
            Pin19OK.IsEnabled = false;
            if (Pin19OKText.Text == "当前BS无效")
            {
                sendData = GetOPSendData(10, false);
                while (flag && (times < checkTimes))
                {
                    times++;
                    recv = SerialPortRead(sendData + CreateCheck(sendData));
                    if (recv.Length > 5) flag = false;

                }
                if (flag)
                {
                    Pin19OK.IsEnabled = true;
                    Information("传功率，频率，周期写入异常");
                    return;
                }

                flag = true;
                times = 0;
                sendData = "";
                sendData = GetOPSendData(8, true);//发送BS有效
                while (flag && (times < checkTimes))
                {
                    times++;
                    recv = SerialPortRead(sendData + CreateCheck(sendData));
                    if (recv.Length > 5) flag = false;

                }
                if (flag)
                {
                    Pin19OK.IsEnabled = true;
                    Information("P19无效写入异常");
                    return;
                }


                Pin19OKText.Text = "当前BS有效";
                Pin19OK.Foreground = new SolidColorBrush(Color.FromRgb(0xff, 0x00, 0x00));

            }
            else
            {
                flag = true;
                sendData = "";
                times = 0;
                    sendData = GetOPSendData(8, false);//发送BS无效
                    while (flag && (times < checkTimes))
                    {
                        times++;
                        recv = SerialPortRead(sendData + CreateCheck(sendData));
                        if (recv.Length > 5) flag = false;

                    }
                    if (flag)
                    {
                        Pin19OK.IsEnabled = true;
                        Information("当前BS无效写入异常");
                        return;
                    }


                    Pin19OKText.Text = "当前BS无效";
                    Pin19OK.Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
              
            }
            Pin19OK.IsEnabled = true;
        }

        /// <summary>
        /// Turning non-linear mode on sends its period first, then the enable; turning it off sends
        /// only the disable. The period is 1,000,000 / FxxCycle truncated to hex: 100 gives 10000,
        /// "2710". If the period write goes unanswered, the handler returns without a status
        /// message.
        /// </summary>
        private void Fxx_Click(object sender, RoutedEventArgs e)
        {
            if (serialPort.IsOpen == false)
            {
                MessageBox.Show("串口没有打开");
                return;
            }
            string sendData;
            int times = 0;
            bool flag = true;
            string recv = "";
            Fxx.IsEnabled = false;
            if (FxxText.Text == "非线性打开")//发送非线性关闭
            {
                times = 0;
                flag = true;
                sendData = GetOPSendData(12, false);
                while (flag && (times < checkTimes))
                {
                    times++;
                    recv = SerialPortRead(sendData + CreateCheck(sendData));
                    if (recv.Length > 5) flag = false;

                }
                if (flag)
                {
                    Fxx.IsEnabled = true;
                    Information("非线性打开写入异常");
                    return;
                }
                FxxText.Text = "非线性关闭";
                Fxx.Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
            }
            else
            {//发送非线性
                sendData = "5aa500010001802A";
                sendData += DoubleTo4String(1000000/FxxCycle.Value);
                while (flag && (times < checkTimes))
                {
                    times++;
                    recv = SerialPortRead(sendData + CreateCheck(sendData));
                    if (recv.Length > 5) flag = false;

                }
                if (flag)
                {
                    Fxx.IsEnabled = true;
                    return;
                }
                times = 0;
                flag = true;
                sendData = GetOPSendData(12, true);//发送非线性打开
                while (flag && (times < checkTimes))
                {
                    times++;
                    recv = SerialPortRead(sendData + CreateCheck(sendData));
                    if (recv.Length > 5) flag = false;

                }
                if (flag)
                {
                    Fxx.IsEnabled = true;
                    Information("非线性关闭写入异常");
                    return;
                }
                FxxText.Text = "非线性打开";
                Fxx.Foreground = new SolidColorBrush(Color.FromRgb(0xff, 0x00, 0x00));
            }
            Fxx.IsEnabled = true;
        }
      private void CurSNbutton_Click(object sender, RoutedEventArgs e)
        {
            if (serialPort.IsOpen == false)
            {
                MessageBox.Show("串口没有打开");
                return;
            }
            CurSNbutton.IsEnabled = false;
            string sendData;
            int times = 0;
            bool flag = true;
            string recv = "";

            // SN and clock are written one after the other. The time write only happens if the SN
            // write succeeded. An empty frame means GetSendData rejected the input and has shown
            // why, so nothing is sent.
            sendData = GetSendData(4);
            if (sendData.Length == 0)
            {
                CurSNbutton.IsEnabled = true;
                return;
            }
            while (flag && (times < checkTimes))
            {
                times++;
                recv = SerialPortRead(sendData + CreateCheck(sendData));
                if (recv.Length > 5) flag = false;

            }
            if (flag)
            {
                CurSNbutton.IsEnabled = true;

                Information("写入SN号异常");
                return;
            }
            flag = true;
            sendData = "";
            times = 0;
            sendData = GetSendData(5);
            if (sendData.Length == 0)
            {
                CurSNbutton.IsEnabled = true;
                return;
            }
            while (flag && (times < checkTimes))
            {
                times++;
                recv = SerialPortRead(sendData + CreateCheck(sendData));
                if (recv.Length > 5) flag = false;

            }
            if (flag)
            {
                CurSNbutton.IsEnabled = true;

                Information("写入当前时间异常");
                return;

            }
            CurSNbutton.IsEnabled = true;
        }

        /// <summary>
        /// Writes only the clock from the CurTime text, using the same frame CurSNbutton_Click
        /// sends after the SN.
        /// </summary>
        private void CurTimebutton_Click(object sender, RoutedEventArgs e)
        {
            if (serialPort.IsOpen == false)
            {
                MessageBox.Show("串口没有打开");
                return;
            }
            CurTimebutton.IsEnabled = false;
            string sendData;
            int times = 0;
            bool flag = true;
            string recv = "";
            sendData = GetSendData(5);
            if (sendData.Length == 0)
            {
                CurTimebutton.IsEnabled = true;
                return;
            }
            while (flag && (times < checkTimes))
            {
                times++;
                recv = SerialPortRead(sendData + CreateCheck(sendData));
                if (recv.Length > 5) flag = false;

            }
            if (flag)
            {
                CurTimebutton.IsEnabled = true;

                Information("写入当前时间异常");
                return;
            }
            CurTimebutton.IsEnabled = true;
        }

        private void COMList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    }
}
