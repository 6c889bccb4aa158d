/**********************************************************************************
 * File Name: HeaderFooterOptionsBase.cs
 * Description: provides the header and footer options
 * Dependencies: C#
 * 
 * 
 * Other Source Files: n/a
 * Known Issues: n/a
*/

using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SeldaDor;
using static ReportFlow.HeaderFooterEditControl;

namespace ReportFlow
{
    /// <summary>
    /// Base Class for Header and Footer Options Classes
    /// </summary>
    public class HeaderFooterOptionsBase : EditOptionsBase, ISaveRestoreDefaults
    {
        /// <summary>
        /// Set while the LayoutOption setter runs, so a nested assignment of LayoutOption made from
        /// a PropertyChanged handler returns at once and is dropped.
        /// </summary>
        private bool _lock = false;
        private HeaderFooterEditControl.LayoutOptionsEnum _layout_option;
        public HeaderFooterEditControl.LayoutOptionsEnum LayoutOption
        {
            get
            {
                return _layout_option;
            }
            set
            {
                // Re-entrant call: for example, a listener that reacts to a change to
                // LeftMiddleRight by setting LeftRight has no effect.
                if (_lock)
                {
                    return;
                }
                _lock = true;
                // Notification fires only on an actual change; assigning the current value does
                // nothing.
                if (_layout_option != value)
                {
                    _layout_option = value;
                    NotifyPropertyChanged();
                }
                // Released after notification so later, non-nested assignments work again.
                _lock = false;
            }
        }

        private HeaderFooterEditControl.FieldOptionsEnum _left;
        public HeaderFooterEditControl.FieldOptionsEnum Left
        {
            get
            {
                return _left;
            }
            set
            {
                // The equality guard keeps repeated assignment, such as CopyFrom with identical
                // values, from raising PropertyChanged; Middle, Right and UseDivider follow the
                // same pattern.
                if (_left != value)
                {
                    _left = value;
                    NotifyPropertyChanged();
                }
            }
        }

        private HeaderFooterEditControl.FieldOptionsEnum _mid;
        public HeaderFooterEditControl.FieldOptionsEnum Middle
        {
            get
            {
                return _mid;
            }
            set
            {
                if (_mid != value)
                {
                    _mid = value;
                    NotifyPropertyChanged();
                }
            }
        }

        private HeaderFooterEditControl.FieldOptionsEnum _right;
        public HeaderFooterEditControl.FieldOptionsEnum Right
        {
            get
            {
                return _right;
            }
            set
            {
                if (_right != value)
                {
                    _right = value;
                    NotifyPropertyChanged();
                }
            }
        }

        private bool _use_divider;
        public bool UseDivider
        {
            get
            {
                return _use_divider;
            }
            set
            {
                if (_use_divider != value)
                {
                    _use_divider = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The custom texts are plain public fields, so assigning them raises no PropertyChanged,
        /// unlike the properties above; Default sets them to "", while toXML treats null as absent.
        /// </summary>
        public String CustomLeft;
        public String CustomMiddle;
        public String CustomRight;

        // constructors
        public HeaderFooterOptionsBase()
        {
            // Default ends with SaveDefault, so a new instance starts with its defaults already
            // captured.
            Default();
        }

        public HeaderFooterOptionsBase(HeaderFooterOptionsBase other)
        {
            // Copies values only; unlike the parameterless constructor it calls neither Default
            // nor SaveDefault, which is what lets SaveDefault use this constructor without
            // recursing.
            CopyFrom(other);
        }

        // CopyFrom
        public override void CopyFrom(EditOptionsBase eob)
        {
            // Anything that is not a HeaderFooterOptionsBase, null included, leaves this object
            // unchanged.
            HeaderFooterOptionsBase? t = eob as HeaderFooterOptionsBase;
            if (t == null)
            {
                return;
            }
            // Assignments go through the property setters, so listeners receive one
            // PropertyChanged for each property whose value differs.
            this.LayoutOption = t.LayoutOption;
            this.Left = t.Left;
            this.Middle = t.Middle;
            this.Right = t.Right;
            this.UseDivider = t.UseDivider;
            this.CustomLeft = t.CustomLeft;
            this.CustomMiddle = t.CustomMiddle;
            this.CustomRight = t.CustomRight;
        }

        // Default
        public void Default()
        {
            LayoutOption = LayoutOptionsEnum.LeftRight;
            Left = FieldOptionsEnum.None;
            Middle = FieldOptionsEnum.None;
            Right = FieldOptionsEnum.None;
            UseDivider = true;
            CustomLeft = "";
            CustomMiddle = "";
            CustomRight = "";

            SaveDefault();
        }

        // SaveDefault
        public void SaveDefault()
        {
            // The snapshot is built with the copy constructor, so later edits to this object do
            // not alter it.
            _backup = new HeaderFooterOptionsBase(this);
        }

        // Equals
        public override bool Equals(object? obj)
        {
            if (obj == null)
            {
                return false;
            }

            HeaderFooterOptionsBase? other = obj as HeaderFooterOptionsBase;
            if (other == null)
            {
                return false;
            }

            // Compares every setting by value; the string fields use string equality, so null and
            // "" count as different.
            return LayoutOption == other.LayoutOption && 
            Left == other.Left && 
            Middle == other.Middle &&
            Right == other.Right && 
            UseDivider == other.UseDivider && 
            CustomLeft == other.CustomLeft && 
            CustomMiddle == other.CustomMiddle && 
            CustomRight == other.CustomRight;
        }

        // GetHashCode
        public override int GetHashCode()
        {
            // Hashes the same eight values that Equals compares, so equal objects get equal hash
            // codes.
            return HashCode.Combine(LayoutOption, Left, Middle, Right, UseDivider, CustomLeft, CustomMiddle, CustomRight);
        }

        // toXML
        public SeldaDor.XObjectElement toXML(XObjectElement xParent, XDocumentWithMetadata xDoc)
        {
            // Values are written in the order LayoutOption, Left, Right, Middle, and fromXML reads
            // them in the same order.
            xParent.Item("LayoutOption", LayoutOption);
            // left
            xParent.Item("Left", Left);
            // right
            xParent.Item("Right", Right);
            // middle
            xParent.Item("Middle", Middle);
            xParent.Item("UseDivider", UseDivider);
            // A null custom text is left out of the output entirely rather than written as an
            // empty item.
            if (CustomLeft != null) 
            {
                xParent.Item("CustomLeft", CustomLeft);
            }
            if (CustomMiddle != null) 
            {
                xParent.Item("CustomMiddle", CustomMiddle);
            }
            if (CustomRight != null) 
            {
                xParent.Item("CustomRight", CustomRight);
            }

            return xParent;
        }

        // fromXML
        public void fromXML(XObjectElement xParent, XDocumentWithMetadata xDoc)
        {
            // Each read passes the current value as the second argument, and the results go
            // through the setters, so changed properties raise PropertyChanged.
            LayoutOption = xParent.Item("LayoutOption", LayoutOption);
            Left = xParent.Item("Left", Left);
            Right = xParent.Item("Right", Right);
            Middle = xParent.Item("Middle", Middle);
            UseDivider = xParent.Item("UseDivider", UseDivider);
            // The custom texts are plain fields, so reading them back raises no notification.
            CustomLeft = xParent.Item("CustomLeft", CustomLeft);
            CustomMiddle = xParent.Item("CustomMiddle", CustomMiddle);
            CustomRight = xParent.Item("CustomRight", CustomRight);
        }
    }


    /// <summary>
    /// HeaderOptions Class
    /// </summary>
    public class HeaderOptions : HeaderFooterOptionsBase
    {
        // Constructors
        public HeaderOptions() : base()
        {
            // base() has already run Default and saved its values; these assignments replace them
            // with header fields (project name on the left, date on the right), and SaveDefault
            // runs again so the snapshot matches.
            LayoutOption = LayoutOptionsEnum.LeftRight;
            Left = FieldOptionsEnum.ProjectName;
            Middle = FieldOptionsEnum.None;
            Right = FieldOptionsEnum.Date;

            SaveDefault();
        }

        // copy
        public HeaderOptions(HeaderOptions other) : base(other)
        {

        }

        // Equals
        public override bool Equals(object? obj)
        {
            // The type is checked before the shared field comparison, so a FooterOptions with
            // identical values is not equal to a HeaderOptions.
            if (!(obj is HeaderOptions))
            {
                return false;
            }
            return base.Equals(obj);
        }

        // GetHashCode
        public override int GetHashCode()
        {
            // Folds the type's hash in with the shared values, matching the type check in Equals.
            return HashCode.Combine(base.GetHashCode(), typeof(HeaderOptions).GetHashCode());
        }
    }


    /// <summary>
    /// FooterOptions Class
    /// </summary>
    public class FooterOptions : HeaderFooterOptionsBase, ISaveRestoreDefaults
    {
        // Constructors
        public FooterOptions()
        {
            // The base constructor runs implicitly first (Default plus SaveDefault); these footer
            // values (company logo on the left, page on the right) then override it, and
            // SaveDefault captures them.
            LayoutOption = LayoutOptionsEnum.LeftRight;
            Left = FieldOptionsEnum.CompanyLogo;
            Middle = FieldOptionsEnum.None;
            Right = FieldOptionsEnum.Page;

            SaveDefault();
        }

        // copy
        public FooterOptions(FooterOptions other)
            : base(other)
        {

        }

        // Equals
        public override bool Equals(object? obj)
        {
            // Same type check as HeaderOptions, so a header never equals a footer.
            if (!(obj is FooterOptions))
            {
                return false;
            }
            return base.Equals(obj);
        }

        // GetHashCode
        public override int GetHashCode()
        {
            return HashCode.Combine(base.GetHashCode(), typeof(FooterOptions).GetHashCode());
        }
    }


    /// <summary>
    /// SectionAnnotation class
    /// </summary>
    public class SectionAnnotation : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        // data members
        private string _name = null;
        private string _data = null;

        // constructors
        public SectionAnnotation(string name)
        {
            // Name ignores null, so a null name leaves _name null; Data starts as "" rather than
            // null.
            Name = name;
            Data = "";
        }

        // properties
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Null is rejected silently, keeping the old value and raising no notification.
                if (value == null)
                {
                    return;
                }
                if (!string.Equals(_name, value))
                {
                    _name = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public string Data
        {
            get
            {
                return _data;
            }
            set
            {
                if (value == null)
                {
                    return;
                }
                if (!string.Equals(_data, value))
                {
                    _data = value;
                    // Data_Preview is computed from _data, so it gets its own notification for
                    // bindings to refresh.
                    NotifyPropertyChanged(); // for Data
                    NotifyPropertyChanged("Data_Preview"); // for preview
                }
            }
        }

        public string Data_Preview
        {
            get
            {
                // Example: a 25-character value returns its first 20 characters plus "...", 23 in
                // total; a value of 20 characters or fewer is returned unchanged.
                if (_data != null && _data.Length > 20)
                {
                    return _data.Substring(0, 20) + "...";
                }
                return _data;
            }
        }

        public string File_Preview
        {
            get
            {
                if (_data != null)
                {
                    // Only the last path segment is kept, e.g. "C:\reports\logo.png" gives
                    // "logo.png", and the same 20-character truncation then applies.
                    string? preview = System.IO.Path.GetFileName(_data);
                    if (preview != null)
                    {
                        if (preview.Length > 20)
                        {
                            return preview.Substring(0, 20) + "...";
                        }
                        return preview;
                    }
                }
                // Reached when _data is null, so the preview is null too.
                return _data;
            }
        }

        // toXML
        public SeldaDor.XObjectElement toXML(XObjectElement xParent, XDocumentWithMetadata xDoc)
        {
            xParent.Item("Name", Name);
            xParent.Item("Data", Data);

            return xParent;
        }

        // fromXML
        public void fromXML(XObjectElement xParent, XDocumentWithMetadata xDoc)
        {
            // Both reads go through the setters, so a null result leaves the current value in
            // place.
            Name = xParent.Item("Name", Name);
            Data = xParent.Item("Data", Data);
        }

        // clone
        public SectionAnnotation Clone()
        {
            // Data is assigned after construction, replacing the "" that the constructor sets.
            SectionAnnotation other = new SectionAnnotation(Name);
            other.Data = Data;
            return other;
        }

        // Equals
        public override bool Equals(object? obj)
        {
            // Any SectionAnnotation, a subclass instance included, is compared only by Name and
            // Data.
            SectionAnnotation? other = obj as SectionAnnotation;
            if (other == null)
            {
                return false;
            }

            return
                this.Name == other.Name &&
                this.Data == other.Data;
        }

        // GetHashCode
        public override int GetHashCode()
        {
            return HashCode.Combine(this.Name, this.Data);
        }
    }


}
