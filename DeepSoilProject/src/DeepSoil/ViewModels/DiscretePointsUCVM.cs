/*
 * Edits a list of discrete points in a grid dialog, with commands to insert, remove and append
 * blank points around the current selection. The view reports its selected rows through
 * DetermineSelectedRange, which caches the lowest and highest selected positions. The insert and
 * remove commands act on that cached range, so it has to be refreshed whenever the selection
 * changes. Copy, paste and select-all are handed back to the view through delegates that it
 * assigns.
 */
using System;
using System.Linq;
using LORRAVIA.CommonCode; 
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DeepSoilFile;
using CommunityToolkit.Mvvm.Messaging;

namespace DeepSoil.ViewModels
{
  public partial class DiscretePointsUCVM : DialogViewModelBase, IResizableDialogViewModel, IOkCancelDialogViewModel
  {
    public ObservableCollection<DiscretePoint> Points { get; }
    public override string DefaultTitle => "Define Discrete Points";

    public bool isResizable => true;
    public double DialogWidth => 400;

    public double DialogHeight => 300;

    /// <summary>
    /// Both fields are -1 when nothing usable is selected; otherwise they bound a range that may
    /// include unselected rows between them.
    /// </summary>
    private int minSelectedIndex = -1;
    private int maxSelectedIndex = -1;

    public DiscretePointsUCVM(IList<DiscretePoint> points)
    {
      // The collection copies the given list, so inserts and removals here leave the caller's list
      // as it was; null yields an empty collection.
      Points = new ObservableCollection<DiscretePoint>(points ?? new List<DiscretePoint>());
    }

    public void DetermineSelectedRange(IList gridItems)
    {
      // A null list leaves the previous range untouched, whereas an empty list clears it.
      if (gridItems != null)
      {
        IList selectedItems = gridItems;

        minSelectedIndex = int.MaxValue;
        maxSelectedIndex = int.MinValue;

        if (selectedItems == null || selectedItems.Count == 0)
        {
          minSelectedIndex = maxSelectedIndex = -1;
          return;
        }

        foreach (var item in selectedItems)
        {
          if (item is DiscretePoint model)
          {
            // Items that aren't DiscretePoint objects or aren't in Points are skipped; selecting
            // rows at positions 4 and 1 gives min 1 and max 4.
            int index = Points.IndexOf(model);
            if (index >= 0)
            {
              if (index < minSelectedIndex)
                minSelectedIndex = index;
              if (index > maxSelectedIndex)
                maxSelectedIndex = index;
            }
          }
        }

        if (minSelectedIndex == int.MaxValue || maxSelectedIndex == int.MinValue)
        {
          minSelectedIndex = maxSelectedIndex = -1;
        }
      }
    }

    [RelayCommand]
    private void AddAfter()
    {
      // Inserts just after the highest selected row; with no selection (-1) the point is appended
      // instead.
      if (maxSelectedIndex < Points.Count && maxSelectedIndex >= 0)
      {
        Points.Insert(maxSelectedIndex + 1, new DiscretePoint());
      }
      else
      {
        Points.Add(new DiscretePoint());
      }
    }

    [RelayCommand]
    private void AddBefore()
    {
      if (minSelectedIndex < Points.Count && minSelectedIndex >= 0)
      {
        Points.Insert(minSelectedIndex, new DiscretePoint());
        // The insert pushes the selected rows down by one, so both bounds move with them; min 2
        // and max 3 become 3 and 4.
        minSelectedIndex++;
        maxSelectedIndex++;
      }
      else
      {
        Points.Add(new DiscretePoint());
      }
    }

    [RelayCommand]
    private void RemovePoint()
    {
      if (maxSelectedIndex != -1 && minSelectedIndex != -1)
      {
        // Removing from the highest index down keeps the lower indices valid as rows are taken
        // out, and every row in the range goes, whether or not it was selected.
        for (var i = maxSelectedIndex; i >= minSelectedIndex; i--)
        {
          if (Points.Count > i && Points.Any() && i >= 0)
            Points.RemoveAt(i);
        }
      }
    }

    [RelayCommand]
    private void Append()
    {
      var dialogVM = new RowsToAppendUCVM();
      // A dialog launcher is obtained by message and the append dialog is shown; rows are added
      // only on a true result, and a count of zero or less adds none.
      WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response.ShowDialog(dialogVM, true, false);

      if (dialogVM.DialogResult)
      {
        for (int _ = 0; _ < dialogVM.NumberOfRows; _++)
        {
          Points.Add(new DiscretePoint());
        }
      }
    }

    /// <summary>
    /// The view sets these; while one is unset, its matching command does nothing.
    /// </summary>
    public Action OnCopy { get; set; }
    public Action OnPaste { get; set; }
    public Action OnSelectAll { get; set; }

    [RelayCommand]
    private void Copy()
    {
      OnCopy?.Invoke();
    }

    [RelayCommand]
    private void Paste()
    {
      OnPaste?.Invoke();
    }

    [RelayCommand]
    private void SelectAll()
    {
      OnSelectAll?.Invoke();
    }

  }
}
