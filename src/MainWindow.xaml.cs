/*
 * Hosts the widget window, binds it to a WindowViewModel, and keeps its screen position in
 * Setting.txt in the working directory, with Top on the first line and Left on the second.
 */
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace JallaLio
{
    public partial class MainWindow
    {
        private string _filePath;

        public MainWindow()
        {
            _filePath = Directory.GetCurrentDirectory() + @"\Setting.txt"; //写入配置文件路径

            InitializeComponent();
            DataContext = new WindowViewModel();
            // The file is read only when it exists, and lines[0] and lines[1] are taken in the
            // same order that Menu_Exit writes them.
            if (File.Exists(_filePath))
            {
                var lines = File.ReadAllLines(_filePath);

                Top = double.Parse(lines[0]);
                Left = double.Parse(lines[1]);
            }
        }

        private void MoveWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            DragMove();
        }

        private void Menu_Exit(object sender, MouseButtonEventArgs e)
        {
            var lines = new[]
            {
                Top.ToString(),
                Left.ToString(),
            };

            File.WriteAllLines(_filePath, lines);

            Application.Current.Shutdown();
        }

        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            // Every close request is cancelled, so the right-click handler, which saves the
            // position and then calls Shutdown, is the exit path.
            e.Cancel = true;
        }
    }
}
