using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.ComponentModel;

namespace LaserSettingSystem
{
    /// <summary>
    /// Interaction logic for DateTimePicker.xaml
    /// </summary>
    public partial class DateTimePicker : UserControl, INotifyPropertyChanged
    {
        #region DependencyProperty
        /// <summary>
        /// Registered without metadata, so the default is default(DateTime) until the constructor
        /// sets it.
        /// </summary>
        public static readonly DependencyProperty SelectedDateTimeProperty =
            DependencyProperty.Register("SelectedDateTime", typeof(DateTime), typeof(DateTimePicker));
        #endregion
        #region Variables
        private TextBox _currentTextBox = null;
        private TextBox _oldTextBox = null;
        private int _selectedHour = DateTime.Now.Hour;
        private int _selectedMinute = DateTime.Now.Minute;
        private int _selectedSecond = DateTime.Now.Second;
        #endregion
        #region DateTimePicker()
        public DateTimePicker()
        {
            this.InitializeComponent();
            SelectedDateTime = DateTime.Now;
            // The seconds field is the first target of the step buttons. Setting both fields here
            // means the GotFocus handlers always have a previous box to clear.
            _oldTextBox = _currentTextBox = this.TextBox_Seconds;
            _currentTextBox.Background = Brushes.Pink;
        }
        #endregion
        #region SelectedDateTime
        /// <summary>
        /// Gets or sets the selected date time.
        /// </summary>
        /// <value>The selected date time.</value>
        public DateTime SelectedDateTime
        {
            get { return (DateTime)GetValue(SelectedDateTimeProperty); }
            set { SetValue(SelectedDateTimeProperty, value); }
        }
        #endregion
        #region GotFocus for textbox
        private void TextBox_Hours_GotFocus(object sender, RoutedEventArgs e)
        {
            // Clear the previous highlight first, so only the field the buttons will step stays
            // pink.
            _oldTextBox.Background = Brushes.Transparent;
            _oldTextBox = _currentTextBox = TextBox_Hours;
            _currentTextBox.Background = Brushes.Pink;
        }
        private void TextBox_Minutes_GotFocus(object sender, RoutedEventArgs e)
        {
            _oldTextBox.Background = Brushes.Transparent;
            _oldTextBox = _currentTextBox = TextBox_Minutes;
            _currentTextBox.Background = Brushes.Pink;
        }
        private void TextBox_Seconds_GotFocus(object sender, RoutedEventArgs e)
        {
            _oldTextBox.Background = Brushes.Transparent;
            _oldTextBox = _currentTextBox = TextBox_Seconds;
            _currentTextBox.Background = Brushes.Pink;
        }
        #endregion
        #region DropDownOpened and DropDownClosed
        /// <summary>
        /// Combines the calendar's date with the three time fields. A cleared calendar keeps the
        /// stored date, and a typed time past its range carries over, so 75 minutes reads as one
        /// hour and 15 minutes. Setting the dependency property refreshes the read-only combo text
        /// through its OneWay binding, shown as yyyy-MM-dd HH:mm:ss.
        /// </summary>
        private void ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            //UI -> Property 
            SelectedDateTime = new DateTime(
                this.DatePickerObj.SelectedDate.GetValueOrDefault(SelectedDateTime).Year,
                this.DatePickerObj.SelectedDate.GetValueOrDefault(SelectedDateTime).Month,
                this.DatePickerObj.SelectedDate.GetValueOrDefault(SelectedDateTime).Day)
                .AddHours(this.SelectedHour)
                .AddMinutes(this.SelectedMinute)
                .AddSeconds(this.SelectedSecond);

        }
        private void DateTimePickerComboBox_DropDownOpened(object sender, EventArgs e)
        {
            //Property -> UI
            this.DatePickerObj.SelectedDate = new DateTime(
                                       this.SelectedDateTime.Year,
                                       this.SelectedDateTime.Month,
                                       this.SelectedDateTime.Day);

            // Each opening overwrites the fields with the stored value, replacing what they held
            // before.
            this.SelectedHour = SelectedDateTime.Hour;
            this.SelectedMinute = SelectedDateTime.Minute;
            this.SelectedSecond = SelectedDateTime.Second;
        }
        #endregion
        #region IncreaseTime and DecrementTime Button
        private void BTN_IncreaseTime_Click(object sender, RoutedEventArgs e)
        {
            int num;
            // Stepping changes only the text. The TwoWay binding with
            // UpdateSourceTrigger=PropertyChanged writes it back into the matching SelectedHour,
            // SelectedMinute or SelectedSecond, so "9" becomes "10" and the property becomes 10.
            // The field wraps at its range, so 59 (23 for hours) steps to 0 and 0 steps down to
            // 59. Text that does not parse is left as it is.
            int max = _currentTextBox == TextBox_Hours ? 24 : 60;
            if (Int32.TryParse(_currentTextBox.Text, out num))
                _currentTextBox.Text = (++num % max).ToString();

        }
        private void BTN_DecrementTime_Click(object sender, RoutedEventArgs e)
        {
            int num;
            int max = _currentTextBox == TextBox_Hours ? 24 : 60;
            if (Int32.TryParse(_currentTextBox.Text, out num))
                _currentTextBox.Text = ((--num + max) % max).ToString();
        }
        #endregion
        #region public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The hour, minute and second properties are plain CLR properties, so the text box
        /// bindings refresh only through this event.
        /// </summary>
        private void SendPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
        #region public int SelectedHour
        /// <summary>
        /// Gets or sets the selected hour.
        /// </summary>
        /// <value>The selected hour.</value>
        public int SelectedHour
        {
            get { return _selectedHour; }
            set
            {
                _selectedHour = value;
                SendPropertyChanged("SelectedHour");
            }
        }
        #endregion
        #region Public Int32 SelectedMinute
        /// <summary>
        /// Gets or sets the selected minute.
        /// </summary>
        /// <value>The selected minute.</value>
        public int SelectedMinute
        {
            get { return _selectedMinute; }
            set
            {
                _selectedMinute = value;
                SendPropertyChanged("SelectedMinute");
            }
        }
        #endregion
        #region public Int32 SelectedSecond
        /// <summary>
        /// Gets or sets the selected second.
        /// </summary>
        /// <value>The selected second.</value>
        public int SelectedSecond
        {
            get { return _selectedSecond; }
            set
            {
                _selectedSecond = value;
                SendPropertyChanged("SelectedSecond");
            }
        }
        #endregion
    }
}
