using CommunityToolkit.Mvvm.Messaging;
using System;
using System.Collections.Generic;
using System.Dynamic;

namespace LORRAVIA.CommonCode {
    // Stores a collection of IUICommandModel that should be generated from CommandHandler
    // This provides an alternative to the usual dynamic object access which makes it easier to use intellisense and cut-and-paste commands, etc.
    // For example
    // cmdManager.Commands["CreateCompanyCommand"] => cmdManager.CreateCompanyCommand
    public class CommandManager : DynamicObject, IRegisterMessages {
        public CommandManager(IMessenger messenger) {
            this.messenger = messenger;
            // Messages are registered before Commands is assigned; a message handled in between
            // finds Commands null, which CheckCommandsCanExecute skips.
            RegisterMessages(messenger);
            Commands = new Dictionary<string, IUICommandModel>();
        }

        public IMessenger messenger { get; set; }

        // This dictionary stores a collection of IUICommandModel that the CommandHandler creates
        public Dictionary<string, IUICommandModel> Commands { get; }

        // Force all the UI commands to re-eveluate their CanExecute
        public void CheckCommandsCanExecute() {
            if (Commands != null) {
                foreach (var model in Commands.Values) {
                    model?.relayCommand?.NotifyCanExecuteChanged();
                }
            }
        }

        public void RegisterMessages(IMessenger m) {
            // A null messenger registers nothing, so commands are then only refreshed by explicit
            // calls.
            m?.Register<ActiveOperationChangedMessage>(this, (r, a) => ReceiveActiveOperationChanged(a));
            m?.Register<ActiveDocumentViewChangedMessage>(this, (r, b) => ReceiveActiveDocumentViewChanged(b));
        }

        /// <summary>
        /// A change of active operation or document view can change any command's CanExecute, so
        /// all of them are re-evaluated.
        /// </summary>
        void ReceiveActiveOperationChanged(ActiveOperationChangedMessage m) {
            CheckCommandsCanExecute();
        }

        void ReceiveActiveDocumentViewChanged(ActiveDocumentViewChangedMessage m) {
            CheckCommandsCanExecute();
        }

        public static bool AddCommandToLookup(string key, IUICommandModel command, Dictionary<string, IUICommandModel> Commands) {
            if (Commands == null) {
                throw new ArgumentNullException(nameof(Commands));
            }

            if (command == null) {
                throw new ArgumentNullException(nameof(command));
            }

            // A duplicate key keeps the first command and returns false instead of throwing; a
            // null key still throws from the dictionary.
            if (Commands.ContainsKey(key)) {
                return false;
            }

            Commands.Add(key, command);
            return true;
        }

        // Kind of gross. Use a string to get a IUICommandModel from the Commands dictionary
        public object GetPropertyValue(string propertyName) {
            if (Commands.TryGetValue(propertyName, out IUICommandModel value)) {
                return value;
            }
            return null;
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result) {
            result = GetPropertyValue(binder.Name);
            // An unknown name makes the dynamic binder throw at the call site, since false is
            // returned.
            return result != null;
        }

        /// <summary>
        /// Invoking a command name as a method returns the command model without running it; args
        /// are ignored.
        /// </summary>
        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result) {
            result = GetPropertyValue(binder.Name);
            return result != null;
        }
    }
}
