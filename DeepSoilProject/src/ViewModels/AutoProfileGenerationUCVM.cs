/*
 * A view model that exposes the stored auto-profile-generation settings to the UI. Every property
 * reads straight from the wrapped model and writes back through SetProperty, which updates the
 * model and raises change notifications. The three randomization toggles also notify
 * AnyRandomization. Velocity parameters can be edited only while the input method is UserDefined;
 * for a preset method, SyncPresetVelocityParametersToModel copies the preset's values into the
 * model on construction and whenever the method changes. Turning on dynamic curve randomization
 * asks the messenger for the mean profile, may ask the user to confirm, and broadcasts the
 * outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonCode;
using LORRAVIA.CommonCode;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;


namespace DeepSoilProject.ViewModels
{
    public class AutoProfileGenerationUCVM : ObservableObject, IAutoProfileGenerationSettings
    {
        /// <summary>
        /// Edited in place: every setter writes to this instance, and GetByteCopy serializes its
        /// current state.
        /// </summary>
        private DeepSoilFile.AutoProfileGenerationSettings model;
        /// <summary>
        /// Read only to put the current length unit into the thickness labels.
        /// </summary>
        private IProvideUnits units;

        public AutoProfileGenerationUCVM(DeepSoilFile.AutoProfileGenerationSettings model, IProvideUnits units)
        {
            this.model = model;
            this.units = units;
            // Makes a model whose input method is a preset show that preset's parameters before
            // any binding reads them. This writes model fields directly, so no change
            // notifications are raised here.
            this.SyncPresetVelocityParametersToModel();
        }

        /// <summary>
        /// Serializes the settings model.
        /// </summary>
        /// <returns>byte array</returns>
        public byte[] GetByteCopy()
        {
            // Serializes the same model instance the setters edit, so the bytes reflect every
            // change made so far.
            return DeepSoilFile.SerializeHelper.SerializeAutoProfileGenerationSettings(model);
        }

        public string RandLayerMinThicknessString
        {
            get
            {
                return String.Format("Randomized layer Min. thickness ({0}):", this.units.length.Unit);
            }
        }

        public string RandLayerMaxThicknessString
        {
            get
            {
                return String.Format("Randomized layer Max. thickness ({0}):", this.units.length.Unit);
            }
        }

        public bool AnyRandomization
        {
            // A derived value with no setter of its own, so each of the three toggle setters
            // raises its change notification by hand.
            get { return ThicknessRandomization || VelocityRandomization || DynamicCurveRandomization; }
        }

        [QuasaLia.DisplayProperty("Maximum Frequency")]
        public double MaximumFrequency
        {
            get => model.MaximumFrequency;
            // The CommunityToolkit SetProperty overload does nothing and returns false when the
            // value is equal to the current one. Otherwise it calls the callback on the model and
            // raises change notifications under this property's name.
            set => base.SetProperty(
                model.MaximumFrequency,
                value,
                model,
                (m, v) => m.MaximumFrequency = v);
        } // MaximumFrequency

        [QuasaLia.DisplayProperty("Profiles To Generate")]
        public int numProfiles
        {
            get => model.numProfiles;
            set => base.SetProperty(
                model.numProfiles,
                value,
                model,
                (m, v) => m.numProfiles = v);
        } // numProfiles


        [QuasaLia.DisplayProperty("Thickness Randomization")]
        public bool ThicknessRandomization
        {
            get => model.ThicknessRandomization;
            set
            {
                base.SetProperty(
                    model.ThicknessRandomization,
                    value,
                    model,
                    (m, v) => m.ThicknessRandomization = v);
				// Raised even when SetProperty found no change, because AnyRandomization depends
				// on this flag.
				base.OnPropertyChanged(nameof(AnyRandomization));
			}
        } // ThicknessRandomization

        [QuasaLia.DisplayProperty("Randomized Min Thickness")]
        public double ThicknessRand_MinThickness
        {
            get => model.ThicknessRand_MinThickness;
            set => base.SetProperty(
                model.ThicknessRand_MinThickness,
                value,
                model,
                (m, v) => m.ThicknessRand_MinThickness = v);
        } // ThicknessRand_MinThickness

        [QuasaLia.DisplayProperty("Randomized Max Thickness")]
        public double ThicknessRand_MaxThickness
        {
            get => model.ThicknessRand_MaxThickness;
            set => base.SetProperty(
                model.ThicknessRand_MaxThickness,
                value,
                model,
                (m, v) => m.ThicknessRand_MaxThickness = v);
        } // ThicknessRand_MaxThickness

        [QuasaLia.DisplayProperty("C1")]
        public double ThicknessRand_C1
        {
            get => model.ThicknessRand_C1;
            set => base.SetProperty(
                model.ThicknessRand_C1,
                value,
                model,
                (m, v) => m.ThicknessRand_C1 = v);
        } // ThicknessRand_C1

        [QuasaLia.DisplayProperty("C2")]
        public double ThicknessRand_C2
        {
            get => model.ThicknessRand_C2;
            set => base.SetProperty(
                model.ThicknessRand_C2,
                value,
                model,
                (m, v) => m.ThicknessRand_C2 = v);
        } // ThicknessRand_C2

        [QuasaLia.DisplayProperty("C3")]
        public double ThicknessRand_C3
        {
            get => model.ThicknessRand_C3;
            set => base.SetProperty(
                model.ThicknessRand_C3,
                value,
                model,
                (m, v) => m.ThicknessRand_C3 = v);
        } // ThicknessRand_C3


        [QuasaLia.DisplayProperty("Velocity Randomization")]
        public bool VelocityRandomization
        {
            get => model.VelocityRandomization;
            set
            {
                base.SetProperty(
                    model.VelocityRandomization,
                    value,
                    model,
                    (m, v) => m.VelocityRandomization = v);
				base.OnPropertyChanged(nameof(AnyRandomization));
			}
        } // VelocityRandomization


        [QuasaLia.DisplayProperty("Sigma")]
        public double VelocityRand_Sigma
        {
            get => model.VelocityRand_Sigma;
            set {
                // While a preset method is selected, writes are dropped without any notification,
                // so the preset values copied into the model stay as they are. The other five
                // velocity parameters use the same guard.
                if(isVelocityUserDefined)
                {
                    base.SetProperty(
                        model.VelocityRand_Sigma,
                        value,
                        model,
                        (m, v) => m.VelocityRand_Sigma = v);
                }
            }
        } // VelocityRand_Sigma

        [QuasaLia.DisplayProperty("Delta")]
        public double VelocityRand_Delta
        {
            get => model.VelocityRand_Delta;
            set
            {
                if(isVelocityUserDefined)
                {
                    base.SetProperty(
                        model.VelocityRand_Delta,
                        value,
                        model,
                        (m, v) => m.VelocityRand_Delta = v);
                }
            }
        } // VelocityRand_Delta

        [QuasaLia.DisplayProperty("b")]
        public double VelocityRand_b
        {
            get => model.VelocityRand_b;
            set
            {
                if(isVelocityUserDefined)
                {
                    base.SetProperty(
                        model.VelocityRand_b,
                        value,
                        model,
                        (m, v) => m.VelocityRand_b = v);
                }
            }
        } // VelocityRand_b

        [QuasaLia.DisplayProperty("Rho0")]
        public double VelocityRand_Rho0
        {
            get => model.VelocityRand_Rho0;
            set
            {
                if(isVelocityUserDefined)
                {
                    base.SetProperty(
                        model.VelocityRand_Rho0,
                        value,
                        model,
                        (m, v) => m.VelocityRand_Rho0 = v);
                }
            }
        } // VelocityRand_Rho0

        [QuasaLia.DisplayProperty("Rho200")]
        public double VelocityRand_Rho200
        {
            get => model.VelocityRand_Rho200;
            set
            {
                if(isVelocityUserDefined)
                {
                    base.SetProperty(
                        model.VelocityRand_Rho200,
                        value,
                        model,
                        (m, v) => m.VelocityRand_Rho200 = v);
                }
            }
        } // VelocityRand_Rho200

        [QuasaLia.DisplayProperty("h0")]
        public double VelocityRand_h0
        {
            get => model.VelocityRand_h0;
            set
            {
                if(isVelocityUserDefined)
                {
                    base.SetProperty(
                        model.VelocityRand_h0,
                        value,
                        model,
                        (m, v) => m.VelocityRand_h0 = v);
                }
            }
        } // VelocityRand_h0

        /// <summary>
        /// Builds a new list from the EnumViewModel options for the velocity input enum on each
        /// read.
        /// </summary>
        public IList<VelocityRandInputMethod> listInputParameterMethods =>
            EnumViewModel<DeepSoilFile.eVelocityRandInputMethod, VelocityRandInputMethod>.AllOptions.ToList();

        [QuasaLia.DisplayProperty("Velocity Input Method")]
        public VelocityRandInputMethod VelocityRand_InputMethod
        {
            // Maps the stored enum value to its option object; isVelocityUserDefined and
            // isVelocityNotUserDefined compare against this result.
            get => EnumViewModel<DeepSoilFile.eVelocityRandInputMethod, VelocityRandInputMethod>.FromEnumValue(model.VelocityRand_InputMethod);
            set
            {
                // Stores the option's enumValue, not the option object. The model must be updated
                // first, because the sync below reads model.VelocityRand_InputMethod.
                base.SetProperty(
                    model.VelocityRand_InputMethod,
                    value.enumValue,
                    model,
                    (m, v) => m.VelocityRand_InputMethod = v);
                // Runs even if the method did not change. For a preset it overwrites all six
                // parameters. Switching to UserDefined returns early, so the last preset's values
                // stay in the model as the starting values.
                this.SyncPresetVelocityParametersToModel();
                // The sync wrote model fields directly and bypassed the setters, so the six
                // parameters and both flags are re-announced here. This lets the UI refresh the
                // values and switch editability.
                this.NotifyVelocityChanges();
            }
        } // VelocityRand_InputMethod

        public bool isVelocityUserDefined
        {
            get => VelocityRand_InputMethod == VelocityRandInputMethod.UserDefined;
        }
        public bool isVelocityNotUserDefined
        {
            get => VelocityRand_InputMethod != VelocityRandInputMethod.UserDefined;
        }

        private void NotifyVelocityChanges()
        {
            base.OnPropertyChanged(nameof(VelocityRand_Sigma));
            base.OnPropertyChanged(nameof(VelocityRand_Delta));
            base.OnPropertyChanged(nameof(VelocityRand_b));
            base.OnPropertyChanged(nameof(VelocityRand_Rho0));
            base.OnPropertyChanged(nameof(VelocityRand_Rho200));
            base.OnPropertyChanged(nameof(VelocityRand_h0));
            base.OnPropertyChanged(nameof(isVelocityUserDefined));
            base.OnPropertyChanged(nameof(isVelocityNotUserDefined));
        }

        /// <summary>
        /// Copies the six parameters carried by the selected preset option into the model and
        /// leaves them untouched for UserDefined. It raises no notifications itself; callers must
        /// do that when needed.
        /// </summary>
        private void SyncPresetVelocityParametersToModel()
        {
            var preset = EnumViewModel<DeepSoilFile.eVelocityRandInputMethod, VelocityRandInputMethod>.FromEnumValue(model.VelocityRand_InputMethod);
            if(preset == VelocityRandInputMethod.UserDefined)
                return;

            model.VelocityRand_Sigma = preset.Sigma;
            model.VelocityRand_Delta = preset.Delta;
            model.VelocityRand_b = preset.b;
            model.VelocityRand_Rho0 = preset.Rho0;
            model.VelocityRand_Rho200 = preset.Rho200;
            model.VelocityRand_h0 = preset.h0;
        }

        [QuasaLia.DisplayProperty("Dynamic Curve Randomization")]
        public bool DynamicCurveRandomization
        {
            get => model.DynamicCurveRandomization;
            set
            {
                // Asks whichever recipient answers MeanProfileRequestMessage for the mean profile;
                // the response may be null and is checked before its layers are read.
                IProfile profile = WeakReferenceMessenger.Default.Send<MeanProfileRequestMessage>(new MeanProfileRequestMessage()).Response;

                // Becomes true only when the mean profile has at least one layer whose reference
                // curve model is neither None nor Darendeli_2001. A null profile or one with no
                // layers leaves it false.
                bool anyDarendeli = false;
                if(profile != null && profile.soilLayers.Any())
                {
                    anyDarendeli = profile != null ?
                        profile.soilLayers.Any(x =>
                            x.ReferenceCurve.CurveModel != DeepSoilFile.eCurveModel.None
                            && x.ReferenceCurve.CurveModel != DeepSoilFile.eCurveModel.Darendeli_2001) : false;
                }

                // The dialog appears only when enabling and at least one such layer exists.
                // Disabling, or enabling with no such layers, goes straight to storing the value.
                if(value & anyDarendeli)
                {
                    // If the user answers Cancel, value is forced to false, so the setting ends up
                    // off even if it was on before.
                    if(WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response.ShowOkCancelErrorMessageBox("Dynamic curve randomization", "All soil layers in the mean profile that currently use a reference curve different from Darendeli (2001) will be updated to use the Darendeli (2001) curve. Do you want to proceed?") == false)
                    {
                        value = false;
                    }
                }

                // Stores the value after any override from the dialog.
                base.SetProperty(
                    model.DynamicCurveRandomization,
                    value,
                    model,
                    (m, v) => m.DynamicCurveRandomization = v);
                // Sent on every set, including when nothing changed. The flag is true only when
                // randomization ended up enabled and some layer uses a curve other than None or
                // Darendeli_2001.
                WeakReferenceMessenger.Default.Send(new DynamicCurveRandomizationChangedMessage(this.DynamicCurveRandomization & anyDarendeli));
				// Raised unconditionally, as in the other two toggle setters.
				base.OnPropertyChanged(nameof(AnyRandomization));
			}
        } // DynamicCurveRandomization

        [QuasaLia.DisplayProperty("p1")]
        public double DynamicCurveRand_p1
        {
            get => model.DynamicCurveRand_p1;
            set => base.SetProperty(
                model.DynamicCurveRand_p1,
                value,
                model,
                (m, v) => m.DynamicCurveRand_p1 = v);
        } // DynamicCurveRand_p1

        [QuasaLia.DisplayProperty("p2")]
        public double DynamicCurveRand_p2
        {
            get => model.DynamicCurveRand_p2;
            set => base.SetProperty(
                model.DynamicCurveRand_p2,
                value,
                model,
                (m, v) => m.DynamicCurveRand_p2 = v);
        } // DynamicCurveRand_p2

        [QuasaLia.DisplayProperty("SigmaBound")]
        public double DynamicCurveRand_SigmaBound
        {
            get => model.DynamicCurveRand_SigmaBound;
            set => base.SetProperty(
                model.DynamicCurveRand_SigmaBound,
                value,
                model,
                (m, v) => m.DynamicCurveRand_SigmaBound = v);
        } // DynamicCurveRand_SigmaBound

        public bool HasBeenGenerated
        {
            get => model.HasBeenGenerated;
            // Stored on the model like the settings above, but carries no DisplayProperty
            // attribute.
            set => base.SetProperty(
                model.HasBeenGenerated,
                value,
                model,
                (m, v) => m.HasBeenGenerated = v);
        }
    }
}
