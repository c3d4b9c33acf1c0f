/*
 * Loads the full conditions of the deposit passed in as Parameter when the popup is activated, and
 * turns them into a list the view can show. OnActivate asks IDepositOpeningManager for the
 * conditions and goes back if there is no deposit or the request yields nothing. PreparingInfo
 * then builds one grid per currency: amounts down the first column, one column per term, with
 * rates in the cells. After the grids it appends single caption/text rows for the other terms.
 * Last, it sets WithStartSum on the shared Deposit object.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Caliburn.Micro;
using Jaltario.Common.Controls.Pop_ups;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.DepositOpening;
using Jaltario.Common;

namespace Jaltario.ViewModels.Payments.DepositOpening
{
    /// <summary>
    /// Popup view model whose whole output is InfoList plus the WithStartSum flag it writes back
    /// onto the deposit.
    /// </summary>
    public class DepositInfoViewModel : PopupLoadingViewModel
    {
        private readonly IDepositOpeningManager _depositOpeningManager;
        private Deposit _deposit;

        /// <summary>
        /// Deposit and DepositTitle are computed from this value, so the setter raises change
        /// notifications for them too; assigning an equal value raises nothing.
        /// </summary>
        public Deposit Parameter
        {
            get { return _deposit; }
            set
            {
                if (Equals(_deposit, value)) return;
                _deposit = value;
                NotifyOfPropertyChange(() => Deposit);
                NotifyOfPropertyChange(() => DepositTitle);
                NotifyOfPropertyChange(() => Parameter);
            }
        }

        public Deposit Deposit { get { return Parameter; } }

        public string DepositTitle
        {
            get
            {
                // Null when no deposit has been set, so the binding shows nothing instead of
                // throwing.
                return Deposit?.Title;
            }
        }
        private ObservableCollection<DepositFullInfoTable> _info;
        /// <summary>
        /// Holds two kinds of items: currency grids with Title and Col filled in, and plain rows
        /// with only Val (text) and Val2 (caption) set.
        /// </summary>
        public ObservableCollection<DepositFullInfoTable> InfoList
        {
            get { return _info; }
            set
            {
                if (Equals(_info, value)) return;
                _info = value;
                NotifyOfPropertyChange(() => InfoList);
            }
        }

        public DepositInfoViewModel(IDepositOpeningManager depositOpeningManager)
        {
            _depositOpeningManager = depositOpeningManager;
            // Created here because PreparingInfo only appends and never creates or clears the
            // collection.
            InfoList = new BindableCollection<DepositFullInfoTable>();
        }

        /// <summary>
        /// Both guards return to the previous page: no deposit means there is nothing to request,
        /// and a null or canceled response means there is no data to build from.
        /// </summary>
        protected override async void OnActivate()
        {
            base.OnActivate();
            if(Deposit== null)
            {
                NavigationService.SafeGoBack(this);
                return;
            }
            var response = await AddTask(_depositOpeningManager.GetDepositInfoFull(Deposit));

            if (response == null || response.IsCanceled)
            {
                NavigationService.SafeGoBack(this);
                return;
            }
            PreparingInfo(response.Result);
        }

        /// <summary>
        /// Expects ConditionsList grouped by currency, then by amount, with terms in the same order
        /// within each amount. The grid layout depends on consecutive items and on nothing else.
        /// </summary>
        public void PreparingInfo(DepositsProductsInfoResponse depositInfo)
        {
            // The index of the term column for the current item. It is incremented for each
            // accepted condition and reset to 1 whenever a grid or an amount row starts.
            int count_curr = 0;

            foreach (var item in depositInfo.ConditionsList)
            {
                if (string.IsNullOrEmpty(item.Currency?.Code)) continue;
                // Unlimited deposits accept any currency in CurrenciesDictionary.Values(); other
                // deposits accept only RestrictedValues(). A condition in any other currency is
                // skipped.
                if (Deposit.Unlimited)
                {
                    if (!CurrenciesDictionary.Values().Any(x => x.Code.Equals(item.Currency.Code))) continue;
                }
                else
                {
                    if (!CurrenciesDictionary.RestrictedValues().Any(x => x.Code.Equals(item.Currency.Code))) continue;
                }

                string val = $"{LocalizeStrings.Get("От")} {item.AmountOf}";
                string valCurr = item.Currency.Code;
                string term = "";
                string optional = "";
                // term goes on the header's first line and optional on its second. A range gives
                // "from X" / "to Y". Only a start gives one phrase from PerToStrForOne. Only an
                // end gives "to Y".
                if (item.Period != null)
                {
                    if (!string.IsNullOrEmpty(item.Period.From) && !string.IsNullOrEmpty(item.Period.To))
                    {
                        term = $"{LocalizeStrings.Get("От")} {PerToStr(item.Period.From)}";
                        optional += $"{LocalizeStrings.Get("До").ToLower()} {PerToStr(item.Period.To)}";
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(item.Period.From))
                        {
                            term = PerToStrForOne(item.Period.From);
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(item.Period.To))
                            {
                                optional += $"{LocalizeStrings.Get("До").ToLower()} {PerToStr(item.Period.To)}";
                            }
                        }
                    }
                }
                else
                {
                    // With no period, the header is split across two lines as a single open-ended
                    // label.
                    term = LocalizeStrings.Get("Беc-");
                    optional = LocalizeStrings.Get("срочный");
                }
                // If there is no first line but there is a second, the text moves up so the header
                // never starts blank.
                if (term == "" && optional.Length > 0)
                {
                    term = optional;
                    optional = "";
                }

                // A single space, so the second line of the header cell is never empty.
                if (optional == "")
                {
                    optional = " ";
                }
                count_curr++;
                // The first accepted condition starts the first grid. Column 0 holds the "Сумма"
                // header and the amount; column 1 holds the term header and the rate.
                if (InfoList.Count == 0)
                {
                    InfoList.Add(new DepositFullInfoTable() { Title = $"{LocalizeStrings.Get("Валюта")}: {valCurr}" });
                    InfoList[0].Col.Add(new List<DepositFullInfoContent>());
                    InfoList[0].Col[0].Add(new DepositFullInfoContent() { Val = LocalizeStrings.Get("Сумма"), Val2 = " ", Y = 0, X = 0 });
                    InfoList[0].Col[0].Add(new DepositFullInfoContent() { Val = val, Y = 1, X = 0 });
                    InfoList[0].Col.Add(new List<DepositFullInfoContent>());
                    InfoList[0].Col[1].Add(new DepositFullInfoContent() { Val = term, Val2 = optional, Y = 0, X = 1 });
                    InfoList[0].Col[1].Add(new DepositFullInfoContent() { Val = $"{item.InterestRate}%", Y = 1, X = 1 });
                    count_curr = 1;
                }
                else
                if (InfoList[InfoList.Count - 1].Title != $"{LocalizeStrings.Get("Валюта")}: {valCurr}")
                {
                    // The currency changed from the previous condition, so a new grid is started
                    // with the same layout.
                    InfoList.Add(new DepositFullInfoTable() { Title = $"{LocalizeStrings.Get("Валюта")}: {valCurr}" });
                    InfoList[InfoList.Count - 1].Col.Add(new List<DepositFullInfoContent>());
                    InfoList[InfoList.Count - 1].Col[0].Add(new DepositFullInfoContent() { Val = LocalizeStrings.Get("Сумма"), Val2 = " ", Y = 0, X = 0 });
                    InfoList[InfoList.Count - 1].Col[0].Add(new DepositFullInfoContent() { Val = val, Y = 1, X = 0 });
                    InfoList[InfoList.Count - 1].Col.Add(new List<DepositFullInfoContent>());
                    InfoList[InfoList.Count - 1].Col[1].Add(new DepositFullInfoContent() { Val = term, Val2 = optional, Y = 0, X = 1 });
                    InfoList[InfoList.Count - 1].Col[1].Add(new DepositFullInfoContent() { Val = $"{item.InterestRate}%", Y = 1, X = 1 });
                    count_curr = 1;
                }
                else
                if (InfoList[InfoList.Count - 1].Col[0][InfoList[InfoList.Count - 1].Col[0].Count - 1].Val != val)
                {
                    // A new amount within the same currency adds a row. Each Y is read before Add,
                    // so it equals the index of the new cell. The rate goes into column 1, because
                    // the row starts again at the first term.
                    InfoList[InfoList.Count - 1].Col[0].Add(new DepositFullInfoContent() { Val = val, Y = InfoList[InfoList.Count - 1].Col[0].Count, X = 0 });
                    InfoList[InfoList.Count - 1].Col[1].Add(new DepositFullInfoContent()
                    {
                        Val = $"{item.InterestRate}%",
                        Y = InfoList[InfoList.Count - 1].Col[1].Count,
                        X = 1
                    });
                    count_curr = 1;
                }
                else
                if (InfoList[InfoList.Count - 1].Col.Count <= count_curr)
                {
                    // For example, with conditions (1000, 3 months), (1000, 6 months), (5000, 3
                    // months), (5000, 6 months), the second item reaches count_curr 2 while
                    // Col.Count is 2, so column 2 is created with a header and a rate.
                    InfoList[InfoList.Count - 1].Col.Add(new List<DepositFullInfoContent>());
                    InfoList[InfoList.Count - 1].Col[count_curr].Add(new DepositFullInfoContent() { Val = term, Val2 = optional, Y = InfoList[InfoList.Count - 1].Col[count_curr].Count, X = count_curr });
                    InfoList[InfoList.Count - 1].Col[count_curr].Add(new DepositFullInfoContent() { Val = $"{item.InterestRate}%", Y = InfoList[InfoList.Count - 1].Col[count_curr].Count, X = count_curr });
                }
                else
                {
                    // The column already exists because an earlier amount row created it. In the
                    // example above, the fourth item, at count_curr 2, adds its rate to column 2
                    // at Y 2.
                    InfoList[InfoList.Count - 1].Col[count_curr].Add(new DepositFullInfoContent()
                    {
                        Val = $"{item.InterestRate}%",
                        Y = InfoList[InfoList.Count - 1].Col[count_curr].Count,
                        X = count_curr
                    });
                }
            }

            
            // Each of these calls appends a plain row after all the grids. It is added only if the
            // cleaned text is not empty.
            AddToList(ToUpper(ClearFromHtml(depositInfo.IncomingTransactions)), LocalizeStrings.Get("Приходные операции по вкладу"), InfoList);
            if (depositInfo.MinAditionalFee != null && depositInfo.MinAditionalFee.Length > 0)
            {
                var str = new StringBuilder();
                foreach (var item in depositInfo.MinAditionalFee)
                {
                    // Joins each "amount code" pair with ", ". For example, two entries give "100
                    // USD, 5000 RUB".
                    if (str.ToString().Equals(""))
                    {
                        str.Append($"{item.Amount} {item.Currency.Code}");
                    }
                    else
                    {
                        str.Append($", {item.Amount} {item.Currency.Code}");
                    }
                }
                AddToList(ClearFromHtml(str.ToString()), LocalizeStrings.Get("Минимальный размер дополнительного взноса, вносимого наличными деньгами"), InfoList);
            }
            // list refers to InfoList itself, so rows added through it end up in InfoList after
            // the rows added earlier.
            var list = InfoList;

            AddToList(ToUpper(ClearFromHtml(depositInfo.FrequencyAdd)), LocalizeStrings.Get("Периодичность внесения дополнительных взносов"), list);
            AddToList(ToUpper(ClearFromHtml(depositInfo.DebitTransactions)), LocalizeStrings.Get("Расходные операции по вкладу"), list);
            AddToList(ToUpper(ClearFromHtml(depositInfo.FrequencyPercent)), LocalizeStrings.Get("Переодичность выплаты процентов"), list);
            AddToList(ToUpper(ClearFromHtml(depositInfo.PercentOrder)), LocalizeStrings.Get("Порядок уплаты процентов"), list);
            AddToList(ToUpper(ClearFromHtml(depositInfo.IncomeOrder)), LocalizeStrings.Get("Порядок начисления дохода при досрочном востребовании вклада"), list);
            AddToList(ToUpper(ClearFromHtml(depositInfo.Renewals)), LocalizeStrings.Get("Количество пролонгаций договора"), list);
        
            // Groups the conditions by period, with null as "". A group counts as true if any of
            // its conditions has AmountOf "0". The result is true only if every group is true, and
            // also when the list is empty.
            var zeroGroup = depositInfo.ConditionsList
                .GroupBy(x => x.Period == null ? "" : x.Period.ToString())
                .Select(group => group.Aggregate(false,(current, item) => current || item.AmountOf == "0"))
                .Aggregate(true, (current1, haveZero) => current1 && haveZero);

            // The deposit needs a starting sum unless every term offers a zero-amount condition.
            Deposit.WithStartSum = !zeroGroup;
        }

        /// <summary>
        /// Null and empty input are returned unchanged.
        /// </summary>
        private string ClearFromHtml(string s)
        {
            // Strips tags, then entity-like runs that start with '#' or '&' and end with ';', so
            // "a&nbsp;b" becomes "ab".
            return string.IsNullOrEmpty(s) ? s : Regex.Replace(Regex.Replace(s, @"<(/?[^>]+)>", string.Empty), @"(#|&)([#\d\w]+;)", string.Empty);
        }

        /// <summary>
        /// Expects a "years-months-days" string with at least three numeric parts; int.Parse throws
        /// otherwise. Zero parts are left out. For example, "1-6-0" gives "1 года 6 мес. ", with a
        /// trailing space after the year and month parts.
        /// </summary>
        private static string PerToStr(string tmp)
        {
            var ret = "";
            string[] pers = tmp.Split('-');

            if (int.Parse(pers[0]) > 0)
            {
                if (int.Parse(pers[0]) == 1)
                {
                    ret += "1 " + LocalizeStrings.Get("года") + " ";
                }
                else
                {
                    ret += (int.Parse(pers[0])) + " " + LocalizeStrings.Get("лет") + " ";
                }
            }
            if (int.Parse(pers[1]) > 0)
            {
                if (int.Parse(pers[1]) == 1)
                {
                    ret += "1 " + LocalizeStrings.Get("мес.") + " ";
                }
                else
                {
                    ret += (int.Parse(pers[1])) + " " + LocalizeStrings.Get("мес.") + " ";
                }
            }
            if (int.Parse(pers[2]) > 0)
            {
                if (int.Parse(pers[2]) == 1)
                {
                    ret += "1 " + LocalizeStrings.Get("дня");
                }
                else
                {
                    ret += (int.Parse(pers[2])) + " " + LocalizeStrings.Get("дней");
                }
            }
            return ret;
        }
        /// <summary>
        /// Same format as PerToStr, but the unit words are chosen for a standalone term rather than
        /// one after "from"/"to".
        /// </summary>
        private static string PerToStrForOne(string input)
        {
            var ret = "";
            var pers = input.Split('-');
            var tmpYear = Int32.Parse(pers[0]);
            if (tmpYear > 0)
            {
                if (tmpYear == 1)
                {
                    ret += "1 " + LocalizeStrings.Get("год") + " ";
                }
                else
                {
                    ret += tmpYear + " " + LocalizeStrings.Get("года") + " ";
                }
            }
            var tmpMonth = Int32.Parse(pers[1]);
            if (tmpMonth > 0)
            {
                ret += tmpMonth + " " + LocalizeStrings.Get("мес.") + " ";
            }

            // Parsed as unsigned, so a negative day count throws here.
            var tmpDay =   UInt32.Parse(pers[2]);
            if (tmpDay > 0)
            {
                // Picks the day form from the last digit: 21 gives "день", 3 gives "дня", and 11
                // or 25 give "дней". 11 is excluded from the first case, and 10–20 are excluded
                // from the second.
                if ((tmpDay % 10 == 1) && tmpDay != 11)
                {
                    ret += tmpDay + " " + LocalizeStrings.Get("день");
                }
                else if ((tmpDay % 10 < 5) && (tmpDay < 10 || tmpDay > 20))
                {
                    ret += tmpDay + " " + LocalizeStrings.Get("дня");
                }
                else
                {
                    ret += tmpDay + " " + LocalizeStrings.Get("дней");
                }
            }

            return ret;
        }

        /// <summary>
        /// Upper-cases only the first character and keeps the rest as is, so "monthly" becomes
        /// "Monthly". Empty input returns null, which AddToList then skips.
        /// </summary>
        private string ToUpper(string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                return s.ToUpper()[0] + s.Remove(0, 1);
            }
            return null;
        }

        /// <summary>
        /// With InfoList as the collection, T is DepositFullInfoTable, so each plain row is an item
        /// with no Title and an empty Col.
        /// </summary>
        private void AddToList<T>(string val, string val2, ICollection<T> list) where T : DepositFullInfoContent, new()
        {
            if (!string.IsNullOrEmpty(val))
            {
                list.Add(new T { Val2 = val2, Val = val });
            }
        }
    }

    /// <summary>
    /// One cell. Val is its main text and Val2 its second line or caption; X is the column index
    /// and Y the row index within that column.
    /// </summary>
    public class DepositFullInfoContent
    {
        public string Val { get; set; }
        public string Val2 { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public string Text { get; set; }
    }

    /// <summary>
    /// Used both for currency grids and, through AddToList, for plain caption/text rows.
    /// </summary>
    public class DepositFullInfoTable : DepositFullInfoContent
    {
        public DepositFullInfoTable()
        {
            Col = new List<List<DepositFullInfoContent>>();
        }
        /// <summary>
        /// A list of columns, each holding its cells from top to bottom. Cell 0 is the column
        /// header.
        /// </summary>
        public List<List<DepositFullInfoContent>> Col { get; set; }
        public string Title { get; set; }
    }
}
