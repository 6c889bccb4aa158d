/*
 * Message types that view models and the host exchange through the toolkit messenger. They fall
 * into three kinds: value-changed notices about chart modes, color mode, theme and the active
 * chart tab; request messages that one recipient answers; and commands that carry chart view
 * models, image streams, a timer or a help page name. A value-changed message exposes its payload
 * as Value. A request message starts with no response, and a recipient sets one with Reply. Each
 * type only stores what its constructor receives.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using DeepSoilProject.ViewModels;
using LORRAVIA.Charting;
using LORRAVIA.CommonCode;
using LORRAVIA.CommonCode.Themes;
using QuasaLia;
using System.Collections.Generic;
using System.IO;

namespace DeepSoilProject
{
    public class ChartPropertiesModeChangedMessage : ValueChangedMessage<ChartPropertiesApplyMode>
    {
        public ChartPropertiesModeChangedMessage(ChartPropertiesApplyMode value) : base(value)
        {
        }
    }

    public class ChartTooltipModeChangedMessage : ValueChangedMessage<ChartTooltipMode>
    {
        public ChartTooltipModeChangedMessage(ChartTooltipMode value) : base(value)
        {
        }
    }

    /// <summary>
    /// Value is the chart view model of the tab that became active.
    /// </summary>
    public class ChartTabItemChangedMessage : ValueChangedMessage<IHaveChartViewModels>
    {
        public ChartTabItemChangedMessage(IHaveChartViewModels value) : base(value)
        {
        }
    }

    public class ColorModeChangedMessage : ValueChangedMessage<eColorMode>
    {
        public ColorModeChangedMessage(eColorMode value) : base(value)
        {
        }
    }

    /// <summary>
    /// Carries no payload. The sender reads Response after Send, and that read throws if no
    /// recipient replied.
    /// </summary>
    public class SelectedColorModeRequestMessage : RequestMessage<eColorMode>
    {
    }

    public class ChangeThemeMessage : ValueChangedMessage<Theme>
    {
        public ChangeThemeMessage(Theme value) : base(value)
        {
        }
    }

    public class CopyChartDataToClipboardMessage
    {
        /// <summary>
        /// Accepts any ChartViewModel, while ExportChartToExcelMessage below needs the
        /// DeepSoilChartViewModel subtype.
        /// </summary>
        public ChartViewModel chartViewModel { get; }

        public CopyChartDataToClipboardMessage(ChartViewModel chartViewModel)
        {
            this.chartViewModel = chartViewModel;
        }
    }

    public class ExportChartToExcelMessage
    {
        public DeepSoilChartViewModel chartViewModel { get; }

        public ExportChartToExcelMessage(DeepSoilChartViewModel chartViewModel)
        {
            this.chartViewModel = chartViewModel;
        }
    }

    /// <summary>
    /// The stream may be null when the chart gave no image.
    /// </summary>
    public class ImageStreamToClipboardMessage
    {
        /// <summary>
        /// The recipient gets the same stream object the sender made, not a copy.
        /// </summary>
        public MemoryStream stream { get; }

        public ImageStreamToClipboardMessage(MemoryStream stream)
        {
            this.stream = stream;
        }
    }

    public class ImageStreamsToClipboardMessage
    {
        /// <summary>
        /// Holds the caller's list itself, so changes the caller makes to that list later are seen
        /// through this property.
        /// </summary>
        public IList<MemoryStream> Streams { get; }

        public bool StackVertically { get; }

        public ImageStreamsToClipboardMessage(IList<MemoryStream> streams, bool stackVertically)
        {
            Streams = streams;
            StackVertically = stackVertically;
        }
    }

    /// <summary>
    /// Asks the host to drive timerControl with a timer ticking every interval seconds.
    /// </summary>
    public class DispatchTimerStartMessage
    {
        public ITimerControl timerControl { get; }

        /// <summary>
        /// Passed on as given; nothing here checks it for zero or negative values.
        /// </summary>
        public double interval { get; }

        public DispatchTimerStartMessage(ITimerControl timerControl, double interval)
        {
            this.timerControl = timerControl;
            this.interval = interval;
        }
    }

    public class LaunchHelpPageMessage
    {
        public string name { get; }

        public LaunchHelpPageMessage(string name)
        {
            this.name = name;
        }
    }

    /// <summary>
    /// The sender passes the property and reads the generator that the recipient replies with from
    /// Response.
    /// </summary>
    public class IQuasaLiaGeneratorRequestMessage : RequestMessage<IQuasaLiaGenerator>
    {
        public IQuasaLia property { get; }

        public IQuasaLiaGeneratorRequestMessage(IQuasaLia property)
        {
            this.property = property;
        }
    }

    /// <summary>
    /// Carries no input; a recipient replies with the handler, and reading Response without a reply
    /// throws.
    /// </summary>
    public class LongActionHandlerRequestMessage : RequestMessage<ILongActionHandler>
    {
    }

    /// <summary>
    /// These carry no data. Recipients react to the message type alone.
    /// </summary>
    public class KeyboardShortcutsMessage
    {
    }

    public class LaunchMotionManagerMessage
    {
    }

    public class ReportGeneratorMessage
    {
    }
}
