using System.ComponentModel;
using System;

namespace SeldaDor
{
    /// <summary>
    /// Editor description settings - i.e. metadata
    /// -Values are left blank by default, so only populated when saved by a user
    /// </summary>
    public class DescriptionSettings
    {
        /// <summary>
        /// Project-specific title
        /// </summary>
        [CategoryAttribute(""), DisplayNameAttribute("Project Title")]
        public String project_title
        {
            get; set;
        }


        /// <summary>
        /// Analysis type / general description
        /// </summary>
        [CategoryAttribute(""), DisplayNameAttribute("Analysis")]
        public String analysis
        {
            get; set;
        }


        /// <summary>
        /// Author of the project
        /// </summary>
        [CategoryAttribute(""), DisplayNameAttribute("Author")]
        public String author
        {
            get; set;
        }


        /// <summary>
        /// Company of the author
        /// </summary>
        [CategoryAttribute(""), DisplayNameAttribute("Company")]
        public String company
        {
            get; set;
        }


        /// <summary>
        /// Creation date text
        /// </summary>
        [CategoryAttribute(""), DisplayNameAttribute("Date Created")]
        public String date_created
        {
            get; set;
        }


        /// <summary>
        /// Additional comment 1
        /// </summary>
        [CategoryAttribute(""), DisplayNameAttribute("Comment 1")]
        public String comment1
        {
            get; set;
        }


        /// <summary>
        /// Additional comment 2
        /// </summary>
        [CategoryAttribute(""), DisplayNameAttribute("Comment 2")]
        public String comment2
        {
            get; set;
        }


        /// <summary>
        /// Additional comment 3
        /// </summary>
        [CategoryAttribute(""), DisplayNameAttribute("Comment 3")]
        public String comment3
        {
            get; set;
        }


        /// <summary>
        /// Additional comment 4
        /// </summary>
        [CategoryAttribute(""), DisplayNameAttribute("Comment 4")]
        public String comment4
        {
            get; set;
        }


        /// <summary>
        /// Additional comment 5
        /// </summary>
        [CategoryAttribute(""), DisplayNameAttribute("Comment 5")]
        public String comment5
        {
            get; set;
        }


        /// <summary>
        /// Does this instance have at least one (non-empty) comment?
        /// </summary>
        /// <returns></returns>
        public Boolean anyComments()
        {
            // Throws when any comment has been set to null, because Length is read on each value.
            return (comment1.Length > 0) || (comment2.Length > 0) || (comment3.Length > 0) || (comment4.Length > 0) || (comment5.Length > 0);
        }


        /// <summary>
        /// Project-specific definitions at default values
        /// </summary>
        public DescriptionSettings(String project_def_name)
        {
            // A null or empty name is replaced with a placeholder title.
            this.project_title = project_def_name;
            if ((this.project_title == null) || (this.project_title == ""))
            {
                this.project_title = "project title";
            }
            this.analysis = "";
            this.author = "";
            this.company = "";
            // The creation text uses the current culture's date format, so its wording differs
            // between machines.
            this.date_created = "Created on " + DateTime.Now.ToString();
            this.comment1 = "";
            this.comment2 = "";
            this.comment3 = "";
            this.comment4 = "";
            this.comment5 = "";
        }

        /// <summary>
        /// Copies the values of every field. The source must not be null.
        /// </summary>
        public virtual void copyFrom(DescriptionSettings other)
        {
            this.project_title = other.project_title;
            this.analysis = other.analysis;
            this.author = other.author;
            this.company = other.company;
            this.date_created = other.date_created;
            this.comment1 = other.comment1;
            this.comment2 = other.comment2;
            this.comment3 = other.comment3;
            this.comment4 = other.comment4;
            this.comment5 = other.comment5;
        }
    }
}
