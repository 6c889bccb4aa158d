/*
 * Stores the project's descriptive text, a title through five comment slots, for protobuf saving
 * and for display through System.ComponentModel attributes. Comments and AnyComments read the five
 * slots without storing anything. CopyFrom and the copy constructor duplicate every field.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.ComponentModel;

namespace DeepSoilFile
{
    [ProtoContract]
    public class DescriptionSettings
    {
        /// <summary>
        /// DisplayName supplies the label shown by editors that read System.ComponentModel
        /// attributes, such as a property grid.
        /// </summary>
        [ProtoMember(1)]
        [Category("")]
        [DisplayName("Project Title")]
        public string ProjectTitle { get; set; }

        [ProtoMember(2)]
        [Category("")]
        [DisplayName("Analysis")]
        public string Analysis { get; set; }

        [ProtoMember(3)]
        [Category("")]
        [DisplayName("Author")]
        public string Author { get; set; }

        [ProtoMember(4)]
        [Category("")]
        [DisplayName("Company")]
        public string Company { get; set; }

        [ProtoMember(5)]
        [Category("")]
        [DisplayName("Date Created")]
        public string DateCreated { get; set; }


        [ProtoMember(6)]
        [Category("")]
        [DisplayName("Comment 1")]
        public string Comment1 { get; set; }

        [ProtoMember(7)]
        [Category("")]
        [DisplayName("Comment 2")]
        public string Comment2 { get; set; }

        [ProtoMember(8)]
        [Category("")]
        [DisplayName("Comment 3")]
        public string Comment3 { get; set; }

        [ProtoMember(9)]
        [Category("")]
        [DisplayName("Comment 4")]
        public string Comment4 { get; set; }

        [ProtoMember(10)]
        [Category("")]
        [DisplayName("Comment 5")]
        public string Comment5 { get; set; }


        /// <summary>
        /// Builds a new array on each read, keeping slot order and skipping null or empty slots.
        /// For example, Comment1 "a", Comment2 "", Comment3 null and Comment4 "b" give ["a", "b"].
        /// It has no ProtoMember, so it is never saved.
        /// </summary>
        public string[] Comments
        {
            get
            {
                List<string> comments = new List<string>(5);
                if (!string.IsNullOrEmpty(Comment1))
                    comments.Add(Comment1);
                if (!string.IsNullOrEmpty(Comment2))
                    comments.Add(Comment2);
                if (!string.IsNullOrEmpty(Comment3))
                    comments.Add(Comment3);
                if (!string.IsNullOrEmpty(Comment4))
                    comments.Add(Comment4);
                if (!string.IsNullOrEmpty(Comment5))
                    comments.Add(Comment5);
                return comments.ToArray();
            }
        }

        /// <summary>
        /// Gives the same answer as Comments.Length &gt; 0 without allocating. A null slot makes
        /// Comment1?.Length null, and null &gt; 0 is false, so null and empty slots both count as
        /// no comment.
        /// </summary>
        public bool AnyComments()
        {
            if (Comment1?.Length > 0)
                return true;
            if (Comment2?.Length > 0)
                return true;
            if (Comment3?.Length > 0)
                return true;
            if (Comment4?.Length > 0)
                return true;
            if (Comment5?.Length > 0)
                return true;
            return false;
        }

        public DescriptionSettings() { }

        public DescriptionSettings(DescriptionSettings other)
        {
            CopyFrom(other);
        }

        /// <summary>
        /// It is virtual so a subclass can copy its own extra fields too, and other must not be
        /// null. Strings are immutable, so copying their references is enough for an independent
        /// copy.
        /// </summary>
        public virtual void CopyFrom(DescriptionSettings other)
        {
            ProjectTitle = other.ProjectTitle;
            Analysis = other.Analysis;
            Author = other.Author;
            Company = other.Company;
            DateCreated = other.DateCreated;

            Comment1 = other.Comment1;
            Comment2 = other.Comment2;
            Comment3 = other.Comment3;
            Comment4 = other.Comment4;
            Comment5 = other.Comment5;
        }
    }

}
