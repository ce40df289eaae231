/*
 * Dialog window whose layout comes from its XAML; the OK handler only closes it and returns
 * nothing itself.
 */
using System.Windows;

namespace structurizer
{
    /// <summary>
    /// Interaction logic for lengthWindow.xaml
    /// </summary>
    public partial class lengthWindow : Window
    {
        public lengthWindow()
        {
            InitializeComponent();
        }

        private void okClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
