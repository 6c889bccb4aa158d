/*
 * Base model for every ribbon and menu button: it holds the caption, icon, style and tags, and
 * raises change notifications for bindings. It also acts as an ICommand that forwards Execute to
 * the wrapped command's relay command. Enablement is exposed through IsEnabled rather than
 * CanExecute, and search reads captions, tags and children through ISearchableUICommand.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace LORRAVIA.CommonCode.Ribbons;

public partial class RibbonItemModel : ObservableObject, ICommand, IRibbonItemModel, ISearchableUICommand { //An individual simple button

    public RibbonItemStyle ribbonStyle { get; set; } = RibbonItemStyle.Default; //Determines the visibility of text and how much it takes up
    [ObservableProperty] private string icon;
    [ObservableProperty] private bool isCommandVisible = true;

    /// <summary>
    /// Optional member variables/convenience methods for searching and
    /// saving some additional text associated w/ buttons (and which is not in the input gesture)
    /// In practice, this is used only for the search bar
    /// </summary>
    public IList<string> tags { get; private set; } = new List<string>();
    [ObservableProperty] private string caption;
    public RibbonItemModel() //Default
    {
        Caption = String.Empty;
        AlternateCaption = String.Empty;
    }

    public RibbonItemModel(IUICommandModel uiCommand, string icon, string caption, string alternateCaption = "")
    {
        this.uiCommand = uiCommand;
        this.icon = icon;
        Caption = caption;
        AlternateCaption = alternateCaption;
    }

    private string _AlternateCaption;
    /// <summary>
    /// Falls back to Caption when unset or empty, e.g. Caption "Open" with alternate "" reads as
    /// "Open"; the setter raises no change notification.
    /// </summary>
    public virtual string AlternateCaption
    {
        get
        {
            if (!String.IsNullOrEmpty(_AlternateCaption))
            {
                return _AlternateCaption;
            }
            return Caption;
        }
        set
        {
            _AlternateCaption = value;
        }
    }

    /// <summary>
    /// Re-notifies visibility and caption so bindings reread them after outside state changes.
    /// </summary>
    public void RaiseUpdates()
    {
        OnPropertyChanged(nameof(IsCommandVisible));
        OnPropertyChanged(nameof(Caption));
    }



    event EventHandler ICommand.CanExecuteChanged
    {
        add
        {
            this._canExecuteChanged += value;
        }
        remove
        {
            this._canExecuteChanged -= value;
        }
    }

    private event EventHandler _canExecuteChanged;

    bool raiseCanExecuteChanged = false;

    /// <summary>
    /// Always reports true, so the button stays clickable; IsEnabled carries the real state.
    /// </summary>
    public virtual bool CanExecute(object? parameter) //Disable button
    {
        if(raiseCanExecuteChanged)
            this._canExecuteChanged?.Invoke(this, new EventArgs());
        return true;
    }

    /// <summary>
    /// Does nothing when there is no command or relay command.
    /// </summary>
    public virtual void Execute(object? parameter) //Execute
    {
        ICommand? command = this.uiCommand?.relayCommand;
        if (command == null)
        {
            return;
        }
        command.Execute(parameter);
    }

    public string? InputGestureText 
    {
        get => uiCommand?.InputGestureText;
        set
        {
            if (uiCommand != null) uiCommand.InputGestureText = value;
        }
    }

    /// <summary>
    /// False without a command or relay command; otherwise asks the relay command, passing this
    /// item.
    /// </summary>
    public virtual bool IsEnabled
    {
        get
        {
            return this.uiCommand?.relayCommand?.CanExecute(this) ?? false;
        }
    }


    public virtual bool isPopup => false;

    public IUICommandModel? uiCommand { get; set; }

    /// <summary>
    /// Null or empty input adds nothing; duplicate tags are kept.
    /// </summary>
    public void AddTags(IList<string>? tagsToAdd)
    {
        if (tagsToAdd != null && tagsToAdd.Count > 0)
        {
            (tags as List<string>)?.AddRange(tagsToAdd);
        }
    }

    public virtual IList<ISearchableUICommand>? searchableChildren => null;
    public bool hasChildren => searchableChildren?.Count > 0;
}
