/*
 * Holds the chosen series color mode and keeps it aligned through the messenger. It answers ribbon
 * requests for the current mode, tracks whether the active document shows results, broadcasts its
 * own changes, and applies received changes without broadcasting them again.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using LORRAVIA.CommonCode;

namespace DeepSoilProject.ViewModels
{
    //Lightweight sub-viewmodel for series color mode selection
    public partial class MotionSeriesColorModes : ObservableObject
    {
        [ObservableProperty]
        private bool isResultAvailable;

        private bool _suppressBroadcast;

        [ObservableProperty]
        private eColorMode selectedColorMode;

        public MotionSeriesColorModes()
        {
            // Listen for ribbon request
            WeakReferenceMessenger.Default.Register<SelectedColorModeRequestMessage>(this, (r, m) =>
            {
                m.Reply(SelectedColorMode);
            });

            WeakReferenceMessenger.Default.Register<ActiveDocumentViewChangedMessage>(this, (r, m) =>
            {
                // This is true only when the active document's content is a ResultsViewVM. A null
                // message value gives false.
                IsResultAvailable = m.Value?.ContentViewModel is ResultsViewVM;
            });

            WeakReferenceMessenger.Default.Register<ColorModeChangedMessage>(this, (r, m) =>
            {
                // The flag stops the generated change hook from rebroadcasting a mode that just
                // arrived by message.
                _suppressBroadcast = true;
                SelectedColorMode = m.Value;
                _suppressBroadcast = false;
            });
        }

        // This triggers automatically when SelectedColorMode changes
        partial void OnSelectedColorModeChanged(eColorMode value)
        {
            // The generated setter calls this only when the value actually changes.
            if (_suppressBroadcast) return;

            // Broadcast change to anyone listening
            WeakReferenceMessenger.Default.Send(new ColorModeChangedMessage(value));
        }
    }

}
