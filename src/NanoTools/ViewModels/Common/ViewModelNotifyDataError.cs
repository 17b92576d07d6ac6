/*
 * Base for view models that exposes validation messages to WPF bindings through
 * INotifyDataErrorInfo. Subclasses add or clear messages per property, and ErrorsChanged fires
 * whenever a property's list changes.
 */
using Prism.Mvvm;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace NanoTools.ViewModels.Common
{
    //入力チェックのエラーを画面に知らせる
    abstract class ViewModelNotifyDataError : BindableBase, INotifyDataErrorInfo
    {
        private readonly Dictionary<string, List<string>> errors = new Dictionary<string, List<string>>();

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public bool HasErrors => errors.Count > 0;

        public IEnumerable GetErrors(string propertyName)
        {
            // A null name, or a property without messages, gives null rather than an empty list.
            return propertyName != null && errors.ContainsKey(propertyName) ? errors[propertyName] : null;
        }

        protected void AddError(string propertyName, string error)
        {
            if (!errors.ContainsKey(propertyName)) errors[propertyName] = new List<string>();
            // A repeated message is dropped without raising ErrorsChanged.
            if (errors[propertyName].Contains(error)) return;

            errors[propertyName].Add(error);
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        protected void RemoveError(string propertyName)
        {
            // Clears all of a property's messages at once; HasErrors turns false only when no
            // property keeps an entry.
            if (errors.Remove(propertyName)) ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }
    }
}
