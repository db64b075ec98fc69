using System;
using System.IO;
using System.Windows;

namespace Free_AVI_Player
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        // The playlist window; it hides itself when closed, so this one instance keeps the list.
        private readonly Form2 playlist;

        public MainWindow()
        {
            InitializeComponent();
            // Created after this window, so that WPF takes this one as the application's main window.
            playlist = new Form2();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Files given on the command line are listed and the first one plays.
            if (App.mArgs != null)
            {
                foreach (var file in App.mArgs)
                    playlist.lbPlaylist.Items.Add(Path.GetFullPath(file));
                PlayItem(0);
            }
        }

        /// <summary>
        /// Selects and plays the playlist's item at index. The source is set only when the file
        /// changes, since setting it again reloads the file and loses a paused position.
        /// </summary>
        private void PlayItem(int index)
        {
            playlist.lbPlaylist.SelectedIndex = index;
            var uri = new Uri(playlist.lbPlaylist.Items[index].ToString());
            if (mePlayer.Source != uri)
                mePlayer.Source = uri;
            mePlayer.Play();
        }

        #region Controls_Events
        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            // Plays the selected file, or the first one when nothing is selected.
            if (playlist.lbPlaylist.Items.IsEmpty)
                MessageBox.Show("Nothing to play!", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            else
                PlayItem(Math.Max(playlist.lbPlaylist.SelectedIndex, 0));
        }

        private void btnPause_Click(object sender, RoutedEventArgs e)
        {
            mePlayer.Pause();
        }

        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            // Stopping rewinds, so Play starts the file again.
            mePlayer.Stop();
        }

        private void btnPlaylist_Click(object sender, RoutedEventArgs e)
        {
            playlist.Show();
        }

        private void mePlayer_MediaEnded(object sender, RoutedEventArgs e)
        {
            // Goes on with the item after the selected one; after the last one playback stops.
            int next = playlist.lbPlaylist.SelectedIndex + 1;
            if (next < playlist.lbPlaylist.Items.Count)
                PlayItem(next);
            else
                mePlayer.Stop();
        }
        #endregion
    }
}
