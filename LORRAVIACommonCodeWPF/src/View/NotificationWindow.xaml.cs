using System;
using System.ComponentModel;
using System.Windows;

namespace LORRAVIA.CommonCode_WPF.View;

public partial class NotificationWindow : Window
{
    #region Fields

    /// <summary>
    /// The three-second delay matches the fade's BeginTime in the XAML; neither span is read here.
    /// </summary>
    private readonly TimeSpan _shortTime = new TimeSpan(0, 0, 3);
    private readonly TimeSpan _longTime = new TimeSpan(0, 0, 15);
    private readonly bool _displayUntilUserClick;
    private bool is_closing;

    #endregion //Fields

    #region Constructor

    /// <summary>
    /// Default Constructor
    /// </summary>
    /// <param name="top_left_corner">Specifies the top left corner of the toast as a point in screen coordinates</param>
    /// <param name="Message">Actual Message to be displayed</param>
    /// <param name="parent">Owner of toast window</param>
    /// <param name="Header">Optional Header text (Default = Error)</param>
    /// <param name="displayUntilClick">Determines if the toast should disappear on its own or remain visible until user interaction</param>
    public NotificationWindow(Point top_left_corner, string Message, Window parent, string Header = "Error",
                      bool displayUntilClick = false, bool ShowOKButton = false, bool ShowArrow = true)
    {
        if (parent != null)
        {
            Owner = parent;
            // Converts device pixels to device-independent units using the owner's DPI, so the
            // point is only converted when a parent exists.
            top_left_corner = PresentationSource.FromVisual(parent).CompositionTarget.TransformFromDevice.Transform(top_left_corner);
        }
        

        this.Header = Header;
        this.Message = Message;

        // Binds Header, Message, visibility and SetFinalValue to this window.
        DataContext = this;

        // Losing focus or a mouse-up anywhere closes the toast.
        LostKeyboardFocus += OnUserClickOrFocusLost;
        MouseUp += OnUserClickOrFocusLost;

        Left = top_left_corner.X;
        Top = top_left_corner.Y;

        OKIsVisible = ShowOKButton ? Visibility.Visible : Visibility.Collapsed;
        ArrowIsVisible = ShowArrow ? Visibility.Visible : Visibility.Collapsed;

        _displayUntilUserClick = displayUntilClick;
        this.InitializeComponent();

        this.Closing += NotificationWindow_Closing;

    }

    /// <summary>
    /// The named elements are unregistered when the window closes.
    /// </summary>
    private void NotificationWindow_Closing(object sender, CancelEventArgs e)
    {
        this.UnregisterName("ArrowPath");
        this.UnregisterName("MainStackPanel");
        this.UnregisterName("MessageGrid");
    }


    #endregion //Constructor

    #region Event Handlers

    private void OnUserClickOrFocusLost(object sender, EventArgs e)
    {
        CloseWindow();
    }

    private void AnimationCompleted(object sender, EventArgs e)
    {
        // Sticky toasts stay after the animation and close only on click or focus loss.
        if (!_displayUntilUserClick)
            CloseWindow();
    }

    /// <summary>
    /// The flag keeps Close from running twice when focus loss, click and animation end all fire.
    /// </summary>
    private void CloseWindow()
    {
        if (!is_closing)
        {
            is_closing = true;
            Close();
        }
    }

    private void OnContentRendered(object sender, System.EventArgs e)

    {
        //The content renders the arrow at the top left of the control.
        //This method will reposition the arrow just under the message bubble

        ArrowPath.Margin = new Thickness(7, -MessageGrid.ActualHeight - 25, 0, 0);

        //This ensures that any scale animation takes place from the bottom left corner of the storyboard.
        MainStackPanel.RenderTransformOrigin = new Point(0, ActualHeight);
    }
    #endregion //Event Handlers

    #region Properties
    public Visibility OKIsVisible { get; set; }
    public Visibility ArrowIsVisible { get; set; }

    public string Header { get; set; }

    public string Message { get; set; }

    /// <summary>
    /// Final opacity of the fade: 1 keeps a sticky toast visible, 0 fades the others out.
    /// </summary>
    public double SetFinalValue
    {
        get
        {
            if (_displayUntilUserClick)
                return 1;
            else
                return 0;
        }
    }


    #endregion //Properties
}
