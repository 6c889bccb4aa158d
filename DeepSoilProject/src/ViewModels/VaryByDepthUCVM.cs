/*
 * Backs a resizable OK/Cancel dialog for editing a depth-value table. The constructor copies the
 * caller's records into an observable collection with the first and last records locked. NumRows
 * grows or shrinks the table by working just before the last row, so both end rows stay in place.
 * OK checks for at least two rows with strictly ascending depths before handing on to the base OK
 * action. Copy, paste and select-all commands forward to actions the view assigns.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using DeepSoilFile;
using MathNet.Numerics;
using MongoDB.Bson.Serialization.Serializers;
using LORRAVIA.CommonCode;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace DeepSoilProject.ViewModels
{
    public partial class VaryByDepthUCVM : DialogViewModelBase, IOkCancelDialogViewModel, IResizableDialogViewModel
    {
        public bool isResizable => true;

        public double DialogWidth => 600;

        public double DialogHeight => 400;

        public override string DefaultTitle => "Vary by Depth";

        private int numRows = 2;

        /// <summary>
        /// Locks the caller's first and last records before copying each record into values.
        /// Setting NumRows to the copied count then gives AddOrRemoveRows nothing to add or remove.
        /// </summary>
        public VaryByDepthUCVM(IList<VaryWithDepthValue> inputValues, string depthHeader, string valueHeader)
        {
            // Fewer than two records throws, since distinct first and last rows are both needed.
            if (inputValues.Count < 2)
            {
                throw new ArgumentException("The number of input depths must be greater than two.");
            }

            DepthHeader = depthHeader;
            ValueHeader = valueHeader;

            inputValues[0].AllowEditing = false;
            inputValues[inputValues.Count - 1].AllowEditing = false;

            values = new ObservableCollection<VaryWithDepthValue>();

            foreach (var record in inputValues)
            {
                values.Add(new VaryWithDepthValue(record));
            }

            NumRows = values.Count;

            FirstDepth = inputValues[0].Depth;
            LastDepth = inputValues[inputValues.Count - 1].Depth;
        }

        public double FirstDepth { get; }
        public double LastDepth { get; }

        public string DepthHeader { get; set; }
        public string ValueHeader { get; set; }

        public override Action OkayAction
        {
            get
            {
                // If validation fails and a dialog launcher answers the message, the error is
                // shown and the action returns early. With no launcher, the action falls through
                // to the base OK action.
                return new Action(() =>
                {
                    if (!Validate(out var errString))
                    {
                        IDialogLauncher? dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;

                        if (dialogLauncher != null)
                        {
                            dialogLauncher?.ShowErrorMessageBox("Error", errString);
                            return;
                        }
                    }

                    base.OkayAction();
                });
            }
        }

        private bool Validate(out string errorString)
        {
            errorString = string.Empty;

            if (values.Count < 2)
            {
                errorString = $"Cannot have less than 2 rows defined";
                return false;
            }

            // Equal neighbours also fail: depths 0, 5, 5 stop at i = 2.
            for (int i = 1; i < values.Count; i++)
            {
                if (values[i].Depth <= values[i - 1].Depth)
                {
                    errorString = "Depths must be in ascending order.";
                    return false;
                }
            }
            return true;
        }

        public ObservableCollection<VaryWithDepthValue> values { get; }

        /// <summary>
        /// Growing inserts a copy of the second-to-last row just before the last row, so each new
        /// row copies the previous insert; going from 3 rows to 5 runs twice. Shrinking removes the
        /// row before the last each time. With numRows of 2 or more, the first and last rows both
        /// survive.
        /// </summary>
        public static void AddOrRemoveRows(ObservableCollection<VaryWithDepthValue> rows, int numRows)
        {
            if (numRows > rows.Count && (rows.Count > 1))
            {
                // add row at one from last
                for (int i = rows.Count; i < numRows; i++)
                {
                    VaryWithDepthValue newRecord = new VaryWithDepthValue(rows[rows.Count - 2]);
                    newRecord.AllowEditing = true;
                    rows.Insert(rows.Count - 1, newRecord);
                }
            }
            else if (numRows < rows.Count && rows.Count > 2)
            {
                // remove at one from last
                for (int i = rows.Count; i > numRows; i--)
                {
                    rows.RemoveAt(rows.Count - 2);
                }
            }
        }

        public int NumRows
        {
            get { return numRows; }
            set
            {
                // Values below 2 are ignored with no change notification.
                if (value < 2)
                {
                    return;
                }
                numRows = value;
                OnPropertyChanged("NumRows");
                AddOrRemoveRows(values, value);
            }
        }

        public Action? OnCopy { get; set; }
        public Action? OnPaste { get; set; }
        public Action? OnSelectAll { get; set; }

        /// <summary>
        /// The generated commands call whatever action the view has assigned; an unassigned action
        /// makes the command do nothing.
        /// </summary>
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
