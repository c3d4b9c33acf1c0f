// Stands in for the node's bank mail (/private/mail/...): the customer's letters to the bank and
// the bank's to the customer, seeded from the data file's "letters" (themes: "mailThemes"); a
// letter written is kept with its attachment and lands in the sent letters (or stays a draft);
// removed letters go to the archive and come back by rollback.
using System.Globalization;
using Jaltario.Common.Models;
using Jaltario.Core;
using Jaltario.Mail;
using AppMail = Jaltario.Mail.Mail;

namespace BankServer.Erib
{
    /// <summary>A letter of the data file's "letters" (daysAgo before now) or one the customer wrote.</summary>
    public sealed class Letter
    {
        public string Id;
        public int DaysAgo;
        public DateTime Date;
        /// <summary>CLIENT: the customer's; ADMIN: the bank's.</summary>
        public MailDirection Direction = MailDirection.CLIENT;
        public string Type = "CONSULTATION";
        public string ThemeId;
        public string Subject;
        public string Body;
        public bool Read;
        public bool Draft;
        public bool Archived;
        /// <summary>The letter this one answers (its correspondence).</summary>
        public string ParentId;
        public string ResponseMethod;
        public string Phone;
        public string EMail;
        public string FileName;
        public byte[] File;
    }

    public sealed class MailBox
    {
        public List<Letter> Letters;
    }

    public static class Mail
    {
        private const string Path = "/private/mail/";

        private static List<Letter> Letters(Bank bank)
        {
            var box = bank.State<MailBox>();
            if (box.Letters == null)
            {
                box.Letters = bank.Section<List<Letter>>("letters") ?? new List<Letter>();
                foreach (var letter in box.Letters)
                {
                    letter.Id = bank.NextId();
                    letter.Date = DateTime.Now.AddDays(-letter.DaysAgo);
                }
                // A seeded answer names the letter it answers by its place in the file.
                foreach (var letter in box.Letters.Where(l => l.ParentId != null))
                {
                    letter.ParentId = box.Letters[int.Parse(letter.ParentId)].Id;
                }
            }
            return box.Letters;
        }

        private static object Find(Call call, Func<Letter, object> reply)
        {
            var letter = Letters(call.Bank).FirstOrDefault(l => l.Id == (call["id"] ?? call["parentId"]));
            return letter == null ? Erib.Failed<MailShowResponse>("Письмо не найдено.") : reply(letter);
        }

        public static void Map(WebApplication app, Bank bank)
        {
            Erib.Map(app, bank, Path + "inbox.do", call => List(bank, l => !l.Archived && l.Direction == MailDirection.ADMIN));
            Erib.Map(app, bank, Path + "sent.do", call => List(bank, l => !l.Archived && l.Direction == MailDirection.CLIENT));
            Erib.Map(app, bank, Path + "archive.do", call => List(bank, l => l.Archived));
            Erib.Map(app, bank, Path + "themes.do", call => new MailThemesResponse
            {
                ThemeList = (bank.Section<List<Theme>>("mailThemes") ?? new List<Theme>()).ToArray(),
            });

            Erib.Map(app, bank, Path + "show.do", call => Find(call, letter =>
            {
                // Read is the recipient's: the customer reads the bank's letters, not his own.
                letter.Read |= letter.Direction == MailDirection.ADMIN;
                return new MailShowResponse { Mail = Show(bank, letter) };
            }));

            Erib.Map(app, bank, Path + "attach.do", call => Find(call, letter => letter.File == null
                ? Erib.Failed<MailGetAttachResponse>("К письму ничего не приложено.")
                : new MailGetAttachResponse { Data = Convert.ToBase64String(letter.File) }));

            Erib.Map(app, bank, Path + "correspondence.do", call => Find(call, letter => new MailCorrespondenceResponse
            {
                ThemeList = Letters(bank).Where(l => l == letter || l.ParentId == letter.Id).OrderBy(l => l.Date)
                    .Select(l => new CorrespondenceMail { DateTime = new DateTimeHolder(l.Date), Direction = l.Direction, Body = l.Body }).ToArray(),
            }));

            Erib.Map(app, bank, Path + "edit.do", call =>
            {
                if (string.IsNullOrWhiteSpace(call["subject"]))
                {
                    return Erib.Failed<MailShowResponse>("Укажите тему письма.", elementId: "subject");
                }
                if (string.IsNullOrWhiteSpace(call["body"]))
                {
                    return Erib.Failed<MailShowResponse>("Введите текст письма.", elementId: "body");
                }
                var letter = new Letter
                {
                    Id = bank.NextId(),
                    Date = DateTime.Now,
                    Type = call["type"],
                    ThemeId = call["themeId"],
                    Subject = call["subject"],
                    Body = call["body"],
                    ResponseMethod = call["responseMethod"],
                    Phone = call["phone"],
                    EMail = call["eMail"],
                    FileName = call.File == null ? null : call["fileName"],
                    File = call.File,
                    Draft = call.Operation == "save",
                };
                Letters(bank).Add(letter);
                return new MailShowResponse { Mail = Show(bank, letter) };
            });

            Erib.Map(app, bank, Path + "remove.do", call => Find(call, letter =>
            {
                letter.Archived = true;
                return new MailShowResponse { Mail = Show(bank, letter) };
            }));

            Erib.Map(app, bank, Path + "rollback.do", call => Find(call, letter =>
            {
                letter.Archived = false;
                return new MailShowResponse { Mail = Show(bank, letter) };
            }));
        }

        private static MailListResponse List(Bank bank, Func<Letter, bool> which)
        {
            return new MailListResponse
            {
                MailList = Letters(bank).Where(which).OrderByDescending(l => l.Date).Select(l => new MailListItem
                {
                    Id = l.Id,
                    Num = l.Id,
                    Subject = l.Subject,
                    DateTime = new DateTimeHolder(l.Date),
                    RecipientState = new EnumHolder<RecipientMailState>(l.Draft ? RecipientMailState.DRAFT
                        : Letters(bank).Any(a => a.ParentId == l.Id) ? RecipientMailState.ANSWER
                        : l.Read ? RecipientMailState.READ : RecipientMailState.NEW),
                    State = new EnumHolder<MailState>(l.Draft ? MailState.CLIENT_DRAFT : l.Direction == MailDirection.CLIENT && !l.Read ? MailState.NEW : MailState.none),
                    Type = Type(l),
                    Direction = l.Direction,
                }).ToArray(),
            };
        }

        private static EnumHolder<MailType> Type(Letter letter)
        {
            return Enum.TryParse<MailType>(letter.Type, out var type) ? new EnumHolder<MailType>(type) : new EnumHolder<MailType>(MailType.OTHER);
        }

        private static AppMail Show(Bank bank, Letter letter)
        {
            return new AppMail
            {
                Id = letter.Id,
                Num = letter.Id,
                State = new EnumHolder<MailState>(letter.Draft ? MailState.CLIENT_DRAFT : MailState.none),
                Type = Type(letter),
                ThemeId = letter.ThemeId,
                ResponseMethod = Enum.TryParse<MailResponseMethod>(letter.ResponseMethod, out var method) ? new EnumHolder<MailResponseMethod>(method) : null,
                Phone = letter.Phone,
                EMail = letter.EMail,
                Subject = letter.Subject,
                Body = letter.Body,
                FileName = letter.FileName,
            };
        }
    }
}
