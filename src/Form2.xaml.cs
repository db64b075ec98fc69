/*
 * Keeps a playlist of media file paths in the list box lbPlaylist. Paths come from drag and drop,
 * a multi-select file dialog or an M3U file. They can be reordered or removed, and saved back as
 * M3U. Drops are checked in DragOver against an extension list before Drop adds them. Closing the
 * window only hides it, so the list lasts as long as the window object.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Diagnostics;

namespace Free_AVI_Player
{
    /// <summary>
    /// Interaction logic for Form2.xaml
    /// </summary>
    public partial class Form2 : Window
    {
        /// <summary>
        /// Read together with SetWindowLong in Window_Loaded, which reads the current style bits
        /// and writes them back with one bit cleared.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd,
           int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd,
           int nIndex, int dwNewLong);

        /// <summary>
        /// GWL_STYLE selects the window style word, and WS_SYSMENU is the style bit that
        /// Window_Loaded clears to remove the system menu from the title bar.
        /// </summary>
        const int GWL_STYLE = -16;
        const int WS_SYSMENU = 0x80000;

        public Form2()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Accepts a drag only if it carries file paths and every path has an extension in the list
        /// below; a single unsupported file rejects the whole drop. For example, "clip.Mkv" becomes
        /// ".MKV" and is accepted, while "notes.txt" rejects the drop.
        /// </summary>
        private void lbPlaylist_DragOver(object sender, DragEventArgs e)
        {
            var dropAccepted = true;
            if (e.Data.GetDataPresent(DataFormats.FileDrop, true))
            {
                var dropFiles = e.Data.GetData(DataFormats.FileDrop, true) as string[];
                foreach (var file in dropFiles)
                {
                    const string SupportedByVlcExtensions =
                        ".AVI|.MPG|.MPEG|.MPE|.M1V|.M2V|.MP2V|.PVA|.EVO|.M2P|.TS|.TP|.TRP|.M2T|.M2TS|.MTS|.REC|.VOB|.IFO|" +
                        ".MKV|.WEBM|.MP4|.M4V|.MP4V|.MPV4|.HDMOV|.MOV|.3GP|.3GPP|.3G2|.3GP2|.FLV|.F4V|.OGM|.OGV|.RM|.RAM|.RPM|" +
                        ".RMM|.RT|.RP|.SMI|.SMIL|.WMV|.WMP|.WM|.ASF|.DAT|.RATDVD|.SMK|.BIK|.FLI|.FLC|.FLIC|.DSM|.DSV|.DSA|.DSS|" +
                        ".IVF|.D2V|.SWF|.RMVB|.AMV|.DIVX";

                    // The extension is upper-cased so the check ignores case, and it is matched
                    // against the split list entries exactly.
                    if (Array.IndexOf(SupportedByVlcExtensions.Split('|'), Path.GetExtension(file).ToUpperInvariant()) < 0)
                    {
                        dropAccepted = false;
                        break;
                    }
                }
            }
            else
                dropAccepted = false;

            // When the drop is accepted, the default effect is left in place; only rejection
            // overrides it.
            if (!dropAccepted)
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Runs after DragOver has let the drop through. A path is skipped if the same string is
        /// already in the list, so a path is not added twice.
        /// </summary>
        private void lbPlaylist_Drop(object sender, DragEventArgs e)
        {
            var dropFiles = e.Data.GetData(DataFormats.FileDrop, true) as string[];
            foreach (var file in dropFiles)
            {
                if (!lbPlaylist.Items.Contains(file))
                    lbPlaylist.Items.Add(file);
            }
        }

        #region Controls_Events
        /// <summary>
        /// The Delete key removes the selected item and then puts the selection back on the same
        /// index, so the next item moves into that slot and becomes selected. For example, deleting
        /// item 2 of 5 selects what was item 3.
        /// </summary>
        private void lbPlaylist_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                int sel = lbPlaylist.SelectedIndex;
                lbPlaylist.Items.Remove(lbPlaylist.SelectedItem);
                lbPlaylist.SelectedIndex = sel;
            }
        }
        /// <summary>
        /// Hiding instead of closing keeps the window and its list for later use.
        /// </summary>
        private void btnClosePlaylist_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Adds each file chosen in the dialog, skipping paths already in the list, in the same way
        /// as Drop.
        /// </summary>
        private void btnAddFileToList_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog
            {
                Filter =
                    "AVI|*.avi"
                    + "|MPEG|*.mpg;*.mpeg;*.mpe;*.m1v;*.m2v;*.mpv2;*.mp2v;*.pva;*.evo;*.m2p"
                    + "|MPEG-TS|*.ts;*.tp;*.trp;*.m2t;*.m2ts;*.mts;*.rec"
                    + "|DVD-Video|*.vob;*.ifo"
                    + "|Matroska|*.mkv"
                    + "|WebM|*.webm"
                    + "|MP4|*.mp4;*.m4v;*.mp4v;*.mpv4;*.hdmov"
                    + "|Quicktime Movie|*.mov"
                    + "|3GP|*.3gp;*.3gpp"
                    + "|3G2|*.3G2;*.3GP2"
                    + "|Flash Video|*.flv;*.f4v"
                    + "|Ogg Media|*.ogm;*.ogv"
                    + "|Real Media|*.rm;*.ram;*.rpm;*.rmm"
                    + "|Real Script|*.rt;*.rp;*.smi;*.smil"
                    + "|Windows Media Video|*.wmv;*.wmp;*.wm;*.asf"
                    + "|VideoCD|*.dat"
                    + "|RatDVD|*.ratdvd"
                    + "|Smacker/Bink Video|*.smk;*.bik"
                    + "|FLIC Animation|*.fli;*.flc;*.flic"
                    + "|DirectShow Media|*.dsm;*.dsv;*.dsa;*.dss"
                    + "|Indeo Video Format|*.ivf"
                    + "|DVD2AVI File|*.d2v"
                    + "|Shockwave Flash|*.swf"
                    + "|Other|*.divx;*.rmvb;*.amv",
                Multiselect = true
            };

            if (dlg.ShowDialog() == true)
            {
                foreach (var file in dlg.FileNames)
                {
                    if (!lbPlaylist.Items.Contains(file))
                        lbPlaylist.Items.Add(file);
                }
            }
        }

        /// <summary>
        /// Does the same removal and reselection as the Delete key in lbPlaylist_KeyDown.
        /// </summary>
        private void btnRemoveFileFromList_Click(object sender, RoutedEventArgs e)
        {
            int sel = lbPlaylist.SelectedIndex;
            lbPlaylist.Items.Remove(lbPlaylist.SelectedItem);
            lbPlaylist.SelectedIndex = sel;            
        }

        /// <summary>
        /// Moves the selection up one place by removing it and inserting it one index earlier, then
        /// reselects it. For example, index 3 becomes index 2. Nothing happens when there is no
        /// selection or the first item is selected.
        /// </summary>
        private void btnMoveUp_Click(object sender, RoutedEventArgs e)
        {
            if (lbPlaylist.SelectedIndex != -1 && lbPlaylist.SelectedIndex != 0)
            {
                string item = lbPlaylist.SelectedItem.ToString();
                int sel = lbPlaylist.SelectedIndex;
                lbPlaylist.Items.Remove(lbPlaylist.SelectedItem);
                lbPlaylist.Items.Insert(sel - 1, item);
                lbPlaylist.SelectedIndex = sel - 1;
            }
        }

        /// <summary>
        /// Works like btnMoveUp_Click in the other direction, and does nothing when the last item
        /// is selected.
        /// </summary>
        private void btnMoveDown_Click(object sender, RoutedEventArgs e)
        {
            if (lbPlaylist.SelectedIndex != -1 && lbPlaylist.SelectedIndex != lbPlaylist.Items.Count - 1)
            {
                string item = lbPlaylist.SelectedItem.ToString();
                int sel = lbPlaylist.SelectedIndex;
                lbPlaylist.Items.Remove(lbPlaylist.SelectedItem);
                lbPlaylist.Items.Insert(sel + 1, item);
                lbPlaylist.SelectedIndex = sel + 1;
            }
        }

        /// <summary>
        /// Reads an M3U file in the format that btnSavePlaylist_Click writes.
        /// </summary>
        private void btnOpenPlaylist_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog
            {
                DefaultExt = ".m3u",
                Filter = "Playlist files|*.m3u"
            };
            if (dlg.ShowDialog() == true)
            {
                using (StreamReader sr = new StreamReader(dlg.FileName))
                {
                    // The first line must be exactly "#EXTM3U"; otherwise the file is rejected and
                    // nothing is added.
                    if (sr.ReadLine() != "#EXTM3U")
                        MessageBox.Show("This is not a standard playlist!", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    else
                        while (sr.Peek() != -1)
                        {
                            string sLine = sr.ReadLine();
                            // The line after each "#EXTINF" line is taken as a path. Loaded paths
                            // are appended without the duplicate check that Drop and the add
                            // dialog use, and lines that follow no "#EXTINF" line are ignored.
                            if (sLine.StartsWith("#EXTINF"))
                            {
                                lbPlaylist.Items.Add(sr.ReadLine());
                            }
                        }
                }
            }
        }

        /// <summary>
        /// Refuses to save an empty list, then writes "#EXTM3U" followed by an "#EXTINF:" line, the
        /// path and a blank line for each item, which is the layout btnOpenPlaylist_Click reads
        /// back.
        /// </summary>
        private void btnSavePlaylist_Click(object sender, RoutedEventArgs e)
        {
            if (lbPlaylist.Items.IsEmpty)
                MessageBox.Show("Nothing to save!", "Error", MessageBoxButton.OK, MessageBoxImage.Error);

            else
            {
                SaveFileDialog dlg = new SaveFileDialog()
                {
                    DefaultExt = ".m3u",
                    FileName = "Playlist1",
                    Filter = "Playlist files (.m3u)|*.m3u"
                };
                if (dlg.ShowDialog() == true)
                {
                    using (StreamWriter sw = new StreamWriter(dlg.FileName))
                    {
                        sw.WriteLine("#EXTM3U");

                        foreach (string s in lbPlaylist.Items)
                        {
                            sw.WriteLine("#EXTINF:");
                            sw.WriteLine(s);
                            sw.WriteLine("");
                        }

                        sw.Close();
                        //close this streamwriter
                    }
                    MessageBox.Show("Playlist saved successfully!", "success", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            

        }

        #endregion    

        
        /// <summary>
        /// Lets the user drag the window by pressing the left button anywhere on it.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// The window handle exists by the time of Loaded, so the style can be changed here by
        /// clearing WS_SYSMENU from the existing bits.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            SetWindowLong(hwnd, GWL_STYLE,
                GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU);
        }

        /// <summary>
        /// Hands the link's address to the shell to open, and marks the event handled so the window
        /// does not navigate itself.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        /// <summary>
        /// Cancels every close request and hides the window instead, so the same instance and its
        /// playlist can be shown again.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            this.Hide();
        }
    }
}
