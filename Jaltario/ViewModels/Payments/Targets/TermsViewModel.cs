/*
 * Shows one or two HTML terms documents in a dialog, lets the user switch between them, and
 * reports whether the user accepted. The caller fills Terms, ActionGoOut and AnalyticsShowAction
 * before activation. OnActivate rewrites each document for display: it pads the body end, turns
 * non-ASCII characters into numeric entities, prepends a CDATA opener and inserts a viewport meta
 * tag. SelectedHtmlTerms then exposes whichever rewritten document SelectedTerms points at.
 * ActionGoOut gets true from the OK button and false from an unhandled back press.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jaltario.Authentication.Models;
using Jaltario.Common;
using Jaltario.Components;
using Jaltario.Core;
using Jaltario.Core.Extensions;

using System.Text;
using Windows.UI.Xaml;
using Jaltario.Client.DataStructures.Payment;

namespace Jaltario.ViewModels.Payments.Targets
{
    public class TermsViewModel : DialogViewModelBase
    {
        readonly IWindowManager _windowManager;

        readonly IAppInfo _appInfo;

        private TermsType _selectedTerms;

        /// <summary>
        /// The setter also raises a change for SelectedHtmlTerms because that property is derived
        /// from this one and has no setter of its own.
        /// </summary>
        private TermsType SelectedTerms
        {
            get { return _selectedTerms; }
            set
            {
                if (_selectedTerms == value)
                {
                    return;
                }
                _selectedTerms = value;
                NotifyOfPropertyChange(()=> SelectedHtmlTerms);
                NotifyOfPropertyChange(()=> SelectedTerms);
            }
        }

        public string SelectedHtmlTerms
        {
            // Any TermsType at or below Main picks the main document; every other value picks the
            // additional one, which stays null when no usable second document was supplied.
            get { return SelectedTerms <= TermsType.Main ? _mainHtmlTerms : _additionalHtmlTerms; }
        }

        private string _mainHtmlTerms;
        private string _additionalHtmlTerms;

        /// <summary>
        /// Stays collapsed unless OnActivate finds a non-empty second document; nothing here sets
        /// it back to collapsed.
        /// </summary>
        private Visibility _termsRadioGrupVisibility = Visibility.Collapsed;

        public Visibility TermsRadioGrupVisibility
        {
            get { return _termsRadioGrupVisibility; }
            set
            {
                if (_termsRadioGrupVisibility == value)
                {
                    return;
                }
                _termsRadioGrupVisibility = value;
                NotifyOfPropertyChange(() => TermsRadioGrupVisibility);
            }
        }

        private List<string> _terms;

        #region ViewModel init properties

        /// <summary>
        /// Index 0 is the main terms and index 1 the additional terms; any further entries are
        /// ignored.
        /// </summary>
        public List<string> Terms
        {
            get { return _terms; }
            set
            {
                if (Equals(_terms, value))
                {
                    return;
                }
                _terms = value;
                NotifyOfPropertyChange(() => Terms);
            }
        }

        /// <summary>
        /// Receives true when the user confirms with OK and false on an unhandled back press.
        /// </summary>
        private Action<bool> _actionGoOut;

        public Action<bool> ActionGoOut
        {
            get { return _actionGoOut; }
            set
            {
                if (Equals(_actionGoOut, value))
                {
                    return;
                }
                _actionGoOut = value;
                NotifyOfPropertyChange(()=> ActionGoOut);
            }
        }

        private Action _analyticsShowAction;

        public Action AnalyticsShowAction
        {
            get { return _analyticsShowAction; }
            set
            {
                if (Equals(_analyticsShowAction, value))
                {
                    return;
                }
                _analyticsShowAction = value; NotifyOfPropertyChange(()=>AnalyticsShowAction);
            }
        }
        #endregion

        #region AppBarOkButton

        private bool _showOkButton = true;

        public bool ShowOkButton
        {
            get { return _showOkButton; }
            set
            {
                if (_showOkButton == value)
                {
                    return;
                }
                _showOkButton = value;
                NotifyOfPropertyChange(()=> AppBarVisibility);
                NotifyOfPropertyChange(()=> ShowOkButton);
            }
        }

        /// <summary>
        /// Derived from ShowOkButton, whose setter raises the change notification for this
        /// property.
        /// </summary>
        public Visibility AppBarVisibility
        {
            get
            {
                return ShowOkButton ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        #endregion
        
        public TermsViewModel(IWindowManager windowManager, IAppInfo appInfo)
        {
            _windowManager = windowManager;
            _appInfo = appInfo;
        }

        protected override void OnActivate()
        {
            // With nothing to show, the dialog closes itself straight away and none of the later
            // steps run.
            if (Terms.IsEmpty())
            {
                _windowManager.Close<TermsViewModel>(this);
                return;
            }

            _mainHtmlTerms = ScaleHtmlToDeviceSize(Terms.FirstOrDefault(), _appInfo.ScreenSize);

            // The additional document is used only if it exists and is non-empty, so a blank
            // second entry keeps the radio group hidden.
            if (Terms.Count > 1 && !String.IsNullOrEmpty(Terms[1]))
            {
                _additionalHtmlTerms = ScaleHtmlToDeviceSize(Terms[1], _appInfo.ScreenSize);
                TermsRadioGrupVisibility = Visibility.Visible;
            }

            //По умолчанию отображаем основные условия
            SelectedTerms = TermsType.Main;

            // Runs last, after the documents are prepared and the main one is selected.
            AnalyticsShowAction?.Invoke();
        }

        public void ChangeTerms(TermsType termsType)
        {
            SelectedTerms = termsType;
        }

        public async void AppBarButtonOkClick()
        {
            // The callback runs before the window closes, so the caller learns the result first.
            ActionGoOut?.Invoke(true);
            _windowManager.Close<TermsViewModel>(this);
        }

        private string ScaleHtmlToDeviceSize(string html,ScreenSize screenSize)
        {
            // Adds two line breaks before a closing body tag, which must appear exactly in lower
            // case to be matched.
            html = html?.Replace("</body>", "<br/>\n<br/>\n</body>");
            
            StringBuilder modifyHTML = ReplaceSpecLetters(html);

            modifyHTML = AddMetaTag(screenSize, modifyHTML);
            return modifyHTML.ToString();
        }

        //Amazing, but formatting document according to Apple recomendation with <metaName="viewport" content="width = 980" />
        //does nothing on windows phone
        //so user has to go through horisontal scroll over banking terms
        private StringBuilder AddMetaTag(ScreenSize screenSize, StringBuilder retVal)
        {
            // The lowercased copy is only for case-insensitive searching. After ReplaceSpecLetters
            // every character is ASCII, so the copy has the same length and its indices are valid
            // in retVal.
            string lowerCaseHTML = retVal.ToString().ToLower();
            
            //Insert at <head>
            int index = lowerCaseHTML.IndexOf("</head>");

            //if </head> is not found - try to insert at beginning
            if (index == -1)
            {
                // Falls back to just after the opening html tag. If that is also missing, IndexOf
                // gives -1 and the index becomes 5, which the check below rejects, so no tag is
                // inserted.
                index = lowerCaseHTML.IndexOf("<html>");
                index += "<html>".Length;
            }

            // A match at position 5 or less is skipped. Matches are normally well past that,
            // because the nine-character CDATA opener is already at the front.
            if (index > 5)
            {
                // Inserting at the found index puts the tag just before the closing head tag,
                // which is the end of the head.
                retVal = retVal.Insert(index, "<meta name=\"viewport\" content=\"width = 380\" />");
            }

            return retVal;
        }

        private StringBuilder ReplaceSpecLetters(string html)
        {
            StringBuilder retVal = new StringBuilder();

            foreach (char symbol in html.ToCharArray())
            {
                // Every char above 127 becomes a numeric entity, e.g. 'é' (233) becomes "&#233;",
                // so non-ASCII text shows correctly whatever encoding the browser control assumes.
                // Surrogate pairs are split into two separate entities.
                if (Convert.ToInt32(symbol) > 127)
                {
                    retVal.AppendFormat(string.Format("&#{0};", Convert.ToInt32(symbol)));
                }
                else
                {
                    retVal.Append(symbol);
                }
            }

            retVal = retVal.Insert(0, "<![CDATA[");
            return retVal;
        }

        public override void Handle(BackPressedMessage message)
        {
            //если мы уже ушли со страницы - ничего не делаем
            if (message.Args.Handled)
            {
                return;
            }

            // Only the callback is invoked; unlike the OK button, this path does not close the
            // window itself.
            ActionGoOut?.Invoke(false);
        }
    }
}
