/*
 * Turns key and modifier models into WPF KeyBindings on the application's main window, and parses
 * and formats key combinations as text. CreateKeyBinding depends on IsFunctionKey to decide
 * whether a key may be bound without modifiers. KeyFromString and GetModifiers turn stored text
 * back into models. getUserInputString reads live keyboard state to show what the user is
 * pressing.
 */
using LORRAVIA.CommonCode;
using LORRAVIA.CommonCode.KeyboardShortcuts;
using System;
using System.Collections.Generic;
using System.Reflection.PortableExecutable;
using System.Windows;
using System.Windows.Input;

namespace LORRAVIA.CommonCode_WPF.KeyboardShortcuts
{
    public class KeyHelper : IKeyHelper
    {
        public KeyHelper()
        {
        }

        /// <summary>
        /// Read again on each access. It is null when there is no Application or MainWindow, and
        /// then every method that uses it does nothing.
        /// </summary>
        private InputBindingCollection? inputBindings => Application.Current?.MainWindow?.InputBindings;

        /// <summary>
        /// Maps the WPF Key names of punctuation and top-row digit keys to the characters printed
        /// on them, for example "D5" to "5". getUserInputString falls back to the raw name for keys
        /// not listed here.
        /// </summary>
        public static Dictionary<string, string> keyMap = new Dictionary<string, string>
        {            
            { "OemQuotes", "'" },
            { "Oem1", ";" },
            { "Oem3", "`" },
            { "Oem5", "\\" },
            { "Oem6", "]" },
            { "OemPlus", "=" },
            { "OemMinus", "-" },
            { "OemComma", "," },
            { "OemPeriod", "." },
            { "OemQuestion", "/" },
            { "OemOpenBrackets", "[" },            
            { "D0", "0" },
            { "D1", "1" },
            { "D2", "2" },
            { "D3", "3" },
            { "D4", "4" },
            { "D5", "5" },
            { "D6", "6" },
            { "D7", "7" },
            { "D8", "8" },
            { "D9", "9" },
        };

        /// <summary>
        /// Before the collection is emptied, each KeyBinding entry has its CommandParameter reset
        /// to null. Other kinds of InputBinding are only removed.
        /// </summary>
        public void ClearBindings()
        {
            if(inputBindings is not null)
            {
                foreach(var inputBindingObject in inputBindings)
                {
                    var keyBinding = inputBindingObject as KeyBinding;
                    if(keyBinding is not null)
                    {
                        keyBinding.CommandParameter = null;
                    }
                }
            }
            inputBindings?.Clear();
        }

        /// <summary>
        /// Returns without binding anything if key is null, or if key or modifiers are not the WPF
        /// KeyModel and ModifierKey types. A plain key with no modifiers is bound only when
        /// IsFunctionKey accepts it.
        /// </summary>
        public void CreateKeyBinding(IKeyModel key, IModifierKey modifiers, IUICommandModel commandModel)
        {
            if (key is null) return;
            Key? uk = (key as KeyModel)?.keyboardKey;
            ModifierKeys? um = (modifiers as ModifierKey)?.mk;

            if (!uk.HasValue || !um.HasValue) return;


            KeyBinding kb;
            if (modifiers.isNone)
            {
                if (!IsFunctionKey(key))
                {
                    return;
                }
                kb = new KeyBinding(commandModel.relayCommand, new KeyGesture(uk.Value));
            }
            else
            {
                kb = new KeyBinding(commandModel.relayCommand, new KeyGesture(uk.Value, um.Value));
            }
            // The parameter is attached as a data binding rather than a fixed value. A fresh
            // KeyBinding has no CommandParameter, so the cast gives the binding a null Path.
            var commandP = new System.Windows.Data.Binding();
            commandP.Path = (PropertyPath)kb.CommandParameter;
            System.Windows.Data.BindingOperations.SetBinding(kb, KeyBinding.CommandParameterProperty, commandP);

            inputBindings?.Add(kb);
        }


        /// <summary>
        /// Counts only the left and right Alt, Ctrl and Shift keys as modifiers.
        /// </summary>
        public bool IsModifierKey(KeyModel input)
        {
            if (input.keyboardKey == Key.LeftAlt || input.keyboardKey == Key.RightAlt ||
                input.keyboardKey == Key.LeftCtrl || input.keyboardKey == Key.RightCtrl ||
                input.keyboardKey == Key.LeftShift || input.keyboardKey == Key.RightShift)
            {
                return true;
            }
            return false;
        }

        public bool IsFunctionKey(IKeyModel key)
        {
            // True only for keyVal values from 90 to 101 inclusive, which is twelve consecutive
            // integers. The test looks only at the number, not at the model's type.
            if (key.keyVal == 90  || key.keyVal == 91  ||
                key.keyVal == 92  || key.keyVal == 93  ||
                key.keyVal == 94  || key.keyVal == 95  ||
                key.keyVal == 96  || key.keyVal == 97  ||
                key.keyVal == 98  || key.keyVal == 99  ||
                key.keyVal == 100 || key.keyVal == 101
                )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the users key combination as a string
        /// This is used in the ShortcutCommandWindow to watch what keys the user presses
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string getUserInputString(IKeyModel key)
        {
            // The modifier prefix comes from the live keyboard state, not from the key argument,
            // and is always in the order Ctrl, Alt, Shift. For example, holding Ctrl and Shift
            // while pressing D5 gives "Ctrl + Shift + 5". Pressing only Ctrl gives "Ctrl + ". An
            // argument that is not a KeyModel gives an empty string.
            string input = string.Empty;
            if (key is KeyModel userKey)
            {

                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    input += "Ctrl" + " + ";
                }

                if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
                {
                    input += "Alt" + " + ";
                }

                if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                {
                    input += "Shift" + " + ";
                }

                if(!IsModifierKey(userKey))
                {
                    string keyVal;
                    if(keyMap.TryGetValue(userKey.keyName, out keyVal))
                    {
                        input += keyVal;
                    }
                    else
                    {
                        input += userKey.keyName;
                    }

                    // Blanks the result only when the whole string is "Space" or "Back", meaning
                    // that key was pressed with no modifier held. "Ctrl + Space" is kept.
                    if(input == Key.Space.ToString() || input == Key.Back.ToString())
                        input = string.Empty;
                }
            }
            return input;
        }

        /// <summary>
        /// Returns the Key object enum from a string
        /// </summary>
        /// <param name="input"></param>
        /// <returns> 
        ///          IKeyModel 
        /// * null if input is NOT PARSABLE * 
        /// </returns>
        public IKeyModel KeyFromString(string input)
        {
            if (String.IsNullOrEmpty(input))
                return null;
            try
            {
                // Enum.TryParse is case-sensitive here and also accepts numeric text, so "5"
                // yields the Key whose value is 5. Empty or unparsable input returns null.
                if (Enum.TryParse(input, out Key key))
                {
                    return new KeyModel(key);
                }
            }
            catch(Exception e)
            {
            }
            return null;
        }

        /// <summary>
        /// parses input string to get keyboard modifiers
        /// </summary>
        /// <param name="input"></param>
        public IModifierKey GetModifiers(string input)
        {
            // Null input gives a ModifierKey with no flags set. Otherwise flags are set by
            // case-insensitive substring matching, so "Ctrl + Shift + A" sets Control and Shift.
            ModifierKey mk = new ModifierKey();
            if (input is null) return mk;

            input = input.ToUpper();

            if (input.Contains("CTRL"))
            {
                mk.isCtrl = true;
            }           

            if (input.Contains("SHIFT"))
            {
                mk.isShift = true;
            }

            if (input.Contains("ALT"))
            {
                mk.isAlt = true;
            }

            return mk;
        }

        /// <summary>
        /// if the key is "None" - used for view model
        /// </summary>
        /// <param name="keyModel"></param>
        /// <returns></returns>
        public bool IsNoneKey(IKeyModel keyModel)
        {
            // Compares by key name, so any model whose keyName is "None" counts as the none key.
            return keyModel.keyName == KeyModel.NoneKey.keyName;
        }
    }
}
