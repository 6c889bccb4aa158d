/*
 * Holds the validation outcome for one named input-motion field: whether it is valid, plus an
 * optional title and message, presumably for display when it is not.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using System.Net.NetworkInformation;

namespace DeepSoilProject
{
    public class InputMotionValidationRule
    {
        public String FieldName { get; set; }
        public bool IsValid { get; set; }
        public String? Title { get; set; }
        public String? Message { get; set; }

        /// <summary>
        /// The title and message may be null.
        /// </summary>
        public InputMotionValidationRule(String fieldName, bool isValid,String? title,String? message)
        {
            FieldName = fieldName;
            IsValid = isValid;
            Title = title;
            Message = message;
        }
    }
}
