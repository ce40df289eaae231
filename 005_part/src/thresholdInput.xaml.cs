/*
 * Dialog window built from its XAML markup by InitializeComponent; the OK click handler only
 * closes the window and reads nothing.
 */
using System.Windows;

namespace structurizer
{
    /// <summary>
    /// Interaction logic for thresholdInput.xaml
    /// </summary>
    public partial class thresholdInput : Window
    {
        public thresholdInput()
        {
            InitializeComponent();
        }

        private void okClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
