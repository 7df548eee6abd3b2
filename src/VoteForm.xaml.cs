/*
 * Sends the typed name to ApiHelper.CanVoteAsync and branches on the reply: a null reply or
 * missing URL gives a generic error, a refused vote shows the remaining wait, and otherwise the
 * returned URL opens. Enter in the name box runs the same path as the button.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace UmbraLauncher
{
    public partial class VoteForm : Window
    {
        public VoteForm()
        {
            InitializeComponent();
        }

        private void NameInput_GotFocus(object sender, RoutedEventArgs e)
        {
            // Runs on every focus, not just the first, so any name typed earlier is emptied too.
            NameInput.Clear();
        }

        private void NameInput_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Strips leading whitespace as the user types; trailing whitespace is stripped when the
            // name is sent, so spaces inside a name can be typed.
            NameInput.Text = NameInput.Text.TrimStart();
        }

        private async void RedirectToGtop_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var check = await ApiHelper.CanVoteAsync(NameInput.Text.Trim());

                if (check is null)
                {
                    MessageBox.Show("An error occurred.");
                    return;
                }

                if (!check.CanVote)
                {
                    TimeSpan t = TimeSpan.FromMilliseconds(check.TimeRemainingMs);
                    Console.WriteLine(t.Hours);
                    // Days are folded into the hour field, e.g. 90,061,000 ms is 1 day 1:01:01 and
                    // shows as "25:01:01".
                    string formatted = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours + t.Days * TimeSpan.HoursPerDay, t.Minutes, t.Seconds);

                    MessageBox.Show($"You have already voted today. You can vote again in {formatted}.",
                                    "Vote Error",
                                    MessageBoxButton.OK,
                                    MessageBoxImage.None);
                    return;
            }

                if (string.IsNullOrEmpty(check.Url))
                {
                    MessageBox.Show("An error occurred.");
                    return;
                }

                // Shell execution opens the URL with the system's default handler, normally the
                // browser.
                Process.Start(new ProcessStartInfo
                {
                    FileName = check.Url,
                    UseShellExecute = true
                });
            
            }
            catch (HttpRequestException ex) when (ex.StatusCode == HttpStatusCode.NotFound)
            {
                // The vote API answers 404 for a name it does not know.
                MessageBox.Show("User not found.");
            }
            catch (Exception ex)
            {
                // A network error, a timeout or a URL that cannot be opened shows its own message.
                MessageBox.Show(ex.Message);
            }
        }

        private void NameInput_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // The async handler is not awaited, and marking the key handled stops further
                // processing of Enter.
                RedirectToGtop_Click(sender, new RoutedEventArgs());
                e.Handled = true;
            }
        }
    }
}
