/*
 * Holds the image paths for the front and back of a postcard and raises PropertyChanged whenever
 * either path actually changes. SetSide picks which of the two to update based on a PostcardType
 * value.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Jaltario.Common.Models
{
    public class Postcard : INotifyPropertyChanged
    {
        private string _coverPath;
        public string CoverPath
        {
            get { return _coverPath; }
            set { 
                // The ordinal comparison suppresses a notification when the same path, or null
                // over null, is assigned again.
                if (String.Equals(_coverPath, value, StringComparison.Ordinal))
                    return;

                _coverPath = value;
                OnPropertyChanged("CoverPath");
            }
        }

        private string _backPath;
        public string BackPath
        {
            get { return _backPath; }
            set {
                if (String.Equals(_backPath, value, StringComparison.Ordinal))
                    return;

                _backPath = value;
                OnPropertyChanged("BackPath");
            }
        }


        /// <summary>
        /// A PostcardType value other than cover or back leaves both paths unchanged.
        /// </summary>
        public void SetSide(string path, PostcardType type)
        {
            switch(type){
                case PostcardType.cover:
                    this.CoverPath = path;
                    break;
                case PostcardType.back:
                    this.BackPath = path;
                    break;
            }
        }

        public Postcard(string coverPath = null, string backPath = null)
        {
            // No handler can be attached yet, so these assignments raise no visible events.
            this.CoverPath = coverPath;
            this.BackPath = backPath;
        }

        #region INotifyPropertyChanged Members
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local means an unsubscribe between the null check and the
            // call cannot cause a null invocation.
            var propertyChanged = PropertyChanged;

            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
