/*
 * Builds a grid of toggle cells over the canvas once the window has loaded, and keeps listTiles in
 * step with which cells are checked by passing each cell's name to Wrapper.updateTile or
 * Wrapper.removeTile. The radio-button handlers set opMode, and genOutput reads it to choose a
 * path: mode 1 asks for a threshold and three lengths, and mode 2 asks only for the lengths. Both
 * paths turn listTiles into a binary matrix, rectangulate it into tiles, and let the user stop
 * after checking the console. They then write the text from produceOutput.reportWrapper to a
 * chosen file and open it. Status messages go to tilingTools.conTextAdd throughout.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace structurizer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        //listTiles = a list of points (as coordinates on a grid).
        public Tuple<int, int>[] listTiles;
        //opMode stores the rectangulation mode, 1 = normal, 2 = bypass, 3 = list
        public int opMode { get; set; }

        /// <summary>
        /// listTiles starts as an empty array rather than null, so the first Wrapper.updateTile or
        /// removeTile call always gets an array to work from.
        /// </summary>
        public MainWindow()
        {
            //Initialize listTiles, which stores the list of tile-coordinates.
            listTiles = new Tuple<int, int>[0];

            InitializeComponent();
            //Initialize the grid.
            this.Loaded += new RoutedEventHandler(delegate(Object sender, RoutedEventArgs e){
            // The canvas size is read inside the Loaded handler because ActualHeight and
            // ActualWidth are only set once layout has run.
            double ch = mainCanvas.ActualHeight;
            double cw = mainCanvas.ActualWidth;
            // Each cell is 20 units square, and flooring drops any partial cell; a canvas 410 high
            // gives 20 rows and leaves 10 units unused.
            int rows = Convert.ToInt32(Math.Floor(ch / 20));
            int cols = Convert.ToInt32(Math.Floor(cw / 20));
            var aquamarine = new SolidColorBrush();
            aquamarine.Color = Colors.Aquamarine;
            var white = new SolidColorBrush();
            white.Color = Colors.White;
            for (int col = 0; col < cols; col ++)
            {
                mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            }
            for (int row = 0; row < rows; row++)
            {
                mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
            }
            // Here x walks grid rows and y walks columns, so the cell name puts the column first.
            for (int x = 0; x < rows; x++)
            {
                for (int y = 0; y < cols; y++)
                {
                    // Rows are counted from the bottom, so the origin is at the bottom left; with
                    // 20 rows, grid row 0 (top) becomes 19 and grid row 19 becomes 0.
                    int flippedRow = rows - 1 - x;
                    // For column 3 in the bottom row this gives "3x0".
                    string coordinatestring = Convert.ToString(y) + "x" + Convert.ToString(flippedRow);
                    ToggleButton cell = new ToggleButton();

                    cell.SetValue(Grid.RowProperty, x);
                    cell.SetValue(Grid.ColumnProperty, y);
                    cell.Background = white;
                    // Checked and Unchecked also fire when IsChecked is set from code, so
                    // clearGrid removes tiles through these same handlers.
                    cell.Checked += new RoutedEventHandler(ToggleButton_Click);
                    cell.Unchecked += new RoutedEventHandler(ToggleButton_UnClick);
                    // The underscore prefix keeps the name from starting with a digit, which WPF
                    // element names do not allow. The whole name, prefix included, is what the
                    // Wrapper tile methods receive.
                    cell.Name = "_" + coordinatestring;
                    mainGrid.Children.Add(cell);
                }
            }
            tilingTools.conTextAdd("Structurizer initialized... Waiting for input.");
            });
        }

        /// <summary>
        /// Attached to Checked: colours the cell and adds its name to listTiles.
        /// </summary>
        private void ToggleButton_Click(object sender, RoutedEventArgs e) 
        {
            //listTiles is an array of Tuples. Add the coordinate of the grid element that got clicked so we can read it later to generate output.
            SolidColorBrush aquamarine = new SolidColorBrush();
            aquamarine.Color = Colors.Aquamarine;
            if((sender as ToggleButton).IsChecked.Value == true)
            {
                (sender as ToggleButton).Background = aquamarine;
                // Wrapper.updateTile returns the array to keep, so the field is replaced with its
                // result.
                listTiles = Wrapper.updateTile((sender as ToggleButton).Name, listTiles);
                tilingTools.conTextAdd("Added tile with coordinates " + (sender as ToggleButton).Name + " to list.");
            }
        }
        /// <summary>
        /// Attached to Unchecked: the mirror of ToggleButton_Click, whitening the cell and dropping
        /// its name from listTiles.
        /// </summary>
        private void ToggleButton_UnClick(object sender, RoutedEventArgs e)
        {
            SolidColorBrush white = new SolidColorBrush();
            white.Color = Colors.White;
            if ((sender as ToggleButton).IsChecked.Value != true)
            {
                (sender as ToggleButton).Background = white;
                // As with updateTile, the array that removeTile returns replaces the field.
                listTiles = Wrapper.removeTile((sender as ToggleButton).Name, listTiles);
                tilingTools.conTextAdd("Removed tile with coordinates " + (sender as ToggleButton).Name + " to list.");
            }
        }

        private void aboutClick(Object sender, RoutedEventArgs e)
        {
            MessageBox.Show("nanobox\nA CAD tool for generating self-assembling DNA structures, by: \n\n Dr. Alex Sample \n Jordan Roe \n Casey Doe \n Taylor Poe\n\n Electrical Engineering and Computer Science Dept. \n Example School of Engineering \n Example University, Exampletown \n\n http://dna.example/");
        }

        /// <summary>
        /// Logs the exit and then ends the whole application, not only this window.
        /// </summary>
        private void exitClick(Object sender, RoutedEventArgs e)
        {
            tilingTools.conTextAdd("Exiting application...");
            Application.Current.Shutdown();
        }

        //Radio buttons for options
        private void NormalOp_Checked(object sender, RoutedEventArgs e)
        {
            // Mode 1 makes genOutput ask for a threshold and call Wrapper.produceTiles with it.
            tilingTools.conTextAdd("Running using basic threshold-based rectangulation.");
            opMode = 1;
        }
        private void BypassMode_Checked(object sender, RoutedEventArgs e)
        {
            tilingTools.conTextAdd("Running using automatic geometrical rectangulation.");
            // Mode 2 makes genOutput skip the threshold and call Wrapper.produceAutoTiles on the
            // matrix alone.
            opMode = 2;
        }
        private void ListMode_Checked(object sender, RoutedEventArgs e)
        {
            opMode = 3;
            //This mode is not yet implemented
            MessageBox.Show("Feature not yet implemented, sorry!");
            (sender as ToggleButton).IsChecked = false;
            // Moves the selection back to the normal option after the list option is turned off.
            NormalOp.IsChecked = true;
        }
        private void clearGrid(object sender, RoutedEventArgs e)
        {
            //Unchecking a cell removes its tile from listTiles and whitens it.
            foreach (UIElement cell in mainGrid.Children)
            {
                // The type test skips any grid child that is not a toggle cell. Cells that are
                // already unchecked raise no Unchecked event, so no tile is removed twice.
                if (cell is ToggleButton)
                {
                    (cell as ToggleButton).IsChecked = false;
                }
            }
        }
        /// <summary>
        /// Closing the main window shuts down the application, so any other open windows end with
        /// it.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            tilingTools.conTextAdd("Exiting application...");
            Application.Current.Shutdown();
        }

        //Main output generation
        private void genOutput(Object sender, RoutedEventArgs e)
        {
            // If no mode handler has run yet, opMode is still 0, no branch matches, and clicking
            // does nothing.
            if (opMode == 1)
            {
                //getting threshold
                thresholdInput thin = new thresholdInput();
                thin.Owner = this;
                // ShowDialog blocks until the threshold window closes, so its text is read only
                // after the user has finished with it.
                thin.ShowDialog();
                int thresh = Convert.ToInt32(thin.threshIn.Text);
                tilingTools.conTextAdd("Threshold was input as " + thresh + ".");
                //Getting length inputs
                lengthWindow lwin = new lengthWindow();
                lwin.Owner = this;
                lwin.ShowDialog();
                // The lengths stay at zero unless the automatic option is unchecked. An unset
                // (null) IsChecked is not equal to false, so it also takes the automatic branch.
                int[] lengths = { 0, 0, 0 };
                if (lwin.autoLength.IsChecked == false)
                {
                    lengths[0] = Convert.ToInt32(lwin.lengthA.Text);
                    lengths[1] = Convert.ToInt32(lwin.lengthB.Text);
                    lengths[2] = Convert.ToInt32(lwin.lengthF.Text);
                }
                else
                {
                    tilingTools.conTextAdd("Running using automatic length-calculation mode.");
                }
                //Open save dialog, then open a browser window with the output.
                Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                dlg.FileName = "structure_output";
                dlg.DefaultExt = ".html";
                dlg.Filter = "XHTML files (*.htm, *.html)|*.html|All files (*.*)|*.*";
                dlg.RestoreDirectory = true;
                // ShowDialog returns a nullable bool; only true means a file name was chosen.
                // Otherwise nothing is computed.
                Nullable<bool> result = dlg.ShowDialog();
                if (result == true)
                {
                    string filename = dlg.FileName;
                    tilingTools.conTextAdd(">> Performing binary matrix of shape...");
                    // The matrix is built from listTiles as it stands at this moment, after both
                    // input dialogs have closed.
                    int[,] matr = Wrapper.produceBinMatrix(listTiles);
                    tilingTools.conTextAdd(">> Performing rectangulation to create tile system... ");
                    string[][] matrout = Wrapper.produceTiles(matr, thresh);
                    // Cancel returns before reportWrapper runs and leaves the grid and listTiles
                    // untouched, so the user can edit the shape and generate again.
                    MessageBoxResult cConf = MessageBox.Show("Please check the console for correctness before continuing, as generating glues takes a long time. Click OK to continue or Cancel to restart.", "Consistency Check", MessageBoxButton.OKCancel);
                    if(cConf == MessageBoxResult.Cancel)
                    {
                        return;
                    }
                    tilingTools.conTextAdd(">> Generating glues and producing tile report...");
                    string tileReport = produceOutput.reportWrapper(matrout, lengths[0], lengths[1], lengths[2]);
                    bool saved = false;
                    // Writing is retried until it succeeds. Each failure reopens the same save
                    // dialog, and cancelling it abandons the report.
                    while (!saved)
                    {
                        try
                        {
                            System.IO.File.WriteAllText(@filename, tileReport);
                            saved = true;
                        }
                        catch
                        {
                            MessageBox.Show("Error! Could not write the report. Do you have permissions to write at this location? Try saving again.");
                            if (dlg.ShowDialog() != true)
                            {
                                return;
                            }
                            filename = dlg.FileName;
                        }
                    }
                    
                    MessageBox.Show("File saved without error at: \n" + filename);
                    tilingTools.conTextAdd("File saved without error at: " + filename);
                    tilingTools.conTextAdd("Opening browser window for output display...");

                    // The file is opened only after the save loop has ended with a successful
                    // write.
                    Process PR = new Process();
                    PR.StartInfo = new ProcessStartInfo(filename);
                    PR.Start();
                }
            }
            else if (opMode == 2)
            {
                // Mode 2 repeats the mode 1 steps without the threshold dialog, reading the three
                // lengths the same way.
                lengthWindow lwin = new lengthWindow();
                lwin.Owner = this;
                lwin.ShowDialog();
                int[] lengths = { 0, 0, 0 };
                if (lwin.autoLength.IsChecked == false)
                {
                    lengths[0] = Convert.ToInt32(lwin.lengthA.Text);
                    lengths[1] = Convert.ToInt32(lwin.lengthB.Text);
                    lengths[2] = Convert.ToInt32(lwin.lengthF.Text);
                }
                else
                {
                    tilingTools.conTextAdd("Running using automatic length-calculation mode.");
                }
                Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                dlg.FileName = "structure_output";
                dlg.DefaultExt = ".html";
                dlg.Filter = "XHTML files (*.htm, *.html)|*.html|All files (*.*)|*.*";
                dlg.RestoreDirectory = true;
                Nullable<bool> result = dlg.ShowDialog();
                if (result == true)
                {
                    string filename = dlg.FileName;
                    tilingTools.conTextAdd(">> Performing binary matrix of shape...");
                    int[,] matr = Wrapper.produceBinMatrix(listTiles);
                    tilingTools.conTextAdd(">> Performing rectangulation to create tile system... ");
                    // The automatic rectangulation takes only the matrix, with no threshold.
                    string[][] matrout = Wrapper.produceAutoTiles(matr);
                    MessageBoxResult cConf = MessageBox.Show("Please check the console for correctness before continuing, as generating glues takes a long time. Click OK to continue or Cancel to restart.", "Consistency Check", MessageBoxButton.OKCancel);
                    if(cConf == MessageBoxResult.Cancel)
                    {
                        return;
                    }
                    tilingTools.conTextAdd(">> Generating glues and producing tile report...");
                    string tileReport = produceOutput.reportWrapper(matrout, lengths[0], lengths[1], lengths[2]);
                    bool saved = false;
                    while (!saved)
                    {
                        try
                        {
                            System.IO.File.WriteAllText(@filename, tileReport);
                            saved = true;
                        }
                        catch
                        {
                            MessageBox.Show("Error! Could not write the report. Do you have permissions to write at this location? Try saving again.");
                            if (dlg.ShowDialog() != true)
                            {
                                return;
                            }
                            filename = dlg.FileName;
                        }
                    }
                    MessageBox.Show("File saved without error at: \n" + filename);
                    tilingTools.conTextAdd("File saved without error at: "+ filename);
                    tilingTools.conTextAdd("Opening browser window for output display...");

                    Process PR = new Process();
                    PR.StartInfo = new ProcessStartInfo(filename);
                    PR.Start();
                }
            }
            //List mode is not yet implemented
            else if (opMode == 3)
            {
                string vertInput = this.vertListInput.Text;
                // The list text is flattened: newlines and opening brackets are removed and
                // closing brackets become semicolons, so "(1,2)" and "(3,4)" on two lines become
                // "1,2;3,4;".
                vertInput = vertInput.Replace(Environment.NewLine, "");
                vertInput = vertInput.Replace("(", "");
                vertInput = vertInput.Replace(')', ';');
                MessageBox.Show("poo = " + vertInput);
            }
        }

        /// <summary>
        /// Runs on every text change, as its TextChangedEventArgs parameter shows, and removes the
        /// box's background brush.
        /// </summary>
        private void vertListInput_Click(object sender, TextChangedEventArgs e)
        {
            vertListInput.Background = null;
        }
    }
}
