/*
 * Models one savings target as read by XmlSerializer from a target element, and exposes it as a
 * product through IProduct, IImageUrlsProvider and IStatisticItem. Type, CategoryName and Comment
 * feed the derived Name and Title. Amount and the linked Account feed Percent and Balance, and
 * Image feeds the image URLs and HaveImage. Name, Title, Percent, DateString and ProductId are
 * cached in underscore fields. The setters of Type, CategoryName, Comment, Amount and Account
 * clear the Name, Title or Percent cache (null for text, -1 for Percent) before notifying, so the
 * next read recomputes. Setters return early on equal values.
 */
using System;
using System.Xml.Serialization;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.GeneralGroups;

namespace Jaltario.Common.Models
{
    public class Target : ModelBase, IProduct, IImageUrlsProvider, IStatisticItem
    {
        [XmlElement("type")]
		public EnumHolder<TargetType> Type 
		{
			get { return type; }		
			set 
			{
				if(Equals(type, value))	return;
				
				// Name and Title both depend on the type, so their caches are cleared; Icon is
				// rebuilt on every read and only needs the notification.
				type = value;
				_name = null;
				_title = null;
				NotifyOfPropertyChange(() => Name);
				NotifyOfPropertyChange(() => Title);
				NotifyOfPropertyChange(() => Icon);
				NotifyOfPropertyChange(() => Type);
			}
		}
		
		[XmlElement("id")]
		public string Id 
		{
			get { return id; }		
			set 
			{
				if(string.Equals(id, value)) return;
				
				id = value;
				NotifyOfPropertyChange(()=>Id);
			}
		}
		
		[XmlElement("name")]
		public string CategoryName 
		{
			get { return categoryName; }		
			set 
			{
				if(string.Equals(categoryName, value)) return;
				
				categoryName = value;				
				_name = null;
				NotifyOfPropertyChange(() => Name);
				_title = null;
				NotifyOfPropertyChange(() => Title);
				NotifyOfPropertyChange(() => CategoryName);
			}
		}
		
		[XmlElement("comment")]
		public string Comment 
		{
			get { return comment; }		
			set 
			{
				if(string.Equals(comment, value)) return;
			
				comment = value;
				_name = null;
				_title = null;
				NotifyOfPropertyChange(() => Name);
				NotifyOfPropertyChange(() => Title);
				NotifyOfPropertyChange(()=>Comment);
			}
		}
		
		[XmlElement("date")]
		public DateTimeHolder Date 
		{
			get { return date; }		
			set 
			{	
				if(Equals(date, value))	return;

				date = value;
				NotifyOfPropertyChange(() => DateString);
				NotifyOfPropertyChange(()=>Date);
			}
		}
		
		
		[XmlElement("amount")]
		public Money Amount 
		{
			get { return amount; }		
			set 
			{
				if(Equals(amount, value)) return;
				amount = value;				
				// -1 marks Percent as not computed, forcing a recomputation against the new goal
				// amount.
				_percent = -1;
				NotifyOfPropertyChange(() => Percent);
				NotifyOfPropertyChange(()=>Amount);
			}
		}
		
		[XmlElement("status")]
		public EnumHolder<TargetStatus> Status 
		{
			get { return status; }		
			set 
			{
				if(Equals(status, value)) return;
				
				status = value;
				NotifyOfPropertyChange(()=>Status);
			}
		}
		
		[XmlElement("statusDescription")]
		public string StatusDescription 
		{
			get { return statusDescription; }		
			set 
			{
				if(string.Equals(statusDescription, value)) return;
				
				statusDescription = value;
				NotifyOfPropertyChange(()=>StatusDescription);
			}
		}
		
		[XmlElement("account")]		
		public ProductMini Account 
		{
			get { return account; }		
			set 
			{
				if(Equals(account, value)) return;
				
				account = value;
				// The account holds the saved balance, so a new account invalidates Percent and
				// changes Balance and ProductId.
				_percent = -1;
				NotifyOfPropertyChange(()=>ProductId);
                NotifyOfPropertyChange(() => StatisticId);
                NotifyOfPropertyChange(()=>Balance); 
                NotifyOfPropertyChange(()=>Percent);
                NotifyOfPropertyChange(()=>Account);
			}
		}
		
		[XmlElement("image")]
		public TargetImage Image 
		{
			get { return image; }		
			set 
			{
				if(Equals(image, value)) return;
				
				image = value;
				NotifyOfPropertyChange(() => StaticImageUrl);
				NotifyOfPropertyChange(() => HaveImage);
				NotifyOfPropertyChange(() => DynamicImageUrl);
				NotifyOfPropertyChange(()=>Image);
			}
		}
		
		[XmlElement("claimId")]
		public string ClaimId 
		{
			get { return claimId; }		
			set 
			{
				if(string.Equals(claimId, value)) return;
				
				claimId = value;
				NotifyOfPropertyChange(()=>ClaimId);
			}
		}
		
		public string ProductId
        {
            // Cached on first read as "account:" plus the linked account's Id, or an empty string
            // when no account is linked at that moment.
            get {return _productId ?? (_productId = Account == null ? "" : "account:" + Account.Id);} 
        }

        public ProductType ProductType
        {
            get { return ProductType.targets; }
        }

        public string StatisticId
        {
            get { return ProductId; }
        }
		
		/// <summary>
		/// For the OTHER type with a non-empty category, the category is used. Otherwise the
		/// comment is used when it is non-empty, with the category as fallback. The result is kept
		/// after the first read until the type, category or comment changes.
		/// </summary>
		public string Name 
		{
			get
			{
				if (_name != null)
					return _name;
				if (Type.Value == TargetType.OTHER && !string.IsNullOrEmpty(CategoryName))
				{
					_name = CategoryName;
				}
				else
				{
					_name = !string.IsNullOrEmpty(Comment) ? Comment : CategoryName;
				}
				
				return _name;
			}
			set
			{
				if(string.Equals(_name, value)) 
					return;
				
				// A value set here overrides the derived name until Type, CategoryName or Comment
				// changes and clears it; Title keeps its own cache and is not affected.
				_name = value;
				NotifyOfPropertyChange(()=>Name);
			}
		}
		
		public Money Balance 
        {
            // The balance is the linked account's value; without an account it is null.
            get { return Account?.Value; }
            set
            {
                if (Equals(Balance, value)) return;
                // With no account there is nowhere to store the value, so only the notification is
                // raised.
                if (Account != null)
                {
                    Account.Value = value;
                    _percent = -1;
                }
                NotifyOfPropertyChange(() => Balance);
            }
        }
		
		public string Title 
		{
			get
			{
				if (_title != null)
					return _title;
				// Same derivation as Name, cached separately in _title, so a direct Name
				// assignment does not change it.
				if (Type.Value == TargetType.OTHER && !string.IsNullOrEmpty(CategoryName))
				{
					_title = CategoryName;
				}
				else
				{
					_title = !string.IsNullOrEmpty(Comment) ? Comment : CategoryName;
				}
				
				return _title;
			}			
		}
		
		public string DateString
		{
			// Day, full month name of the current culture and year; a null Date gives an empty
			// string, cached like a formatted value.
			get { return _dateString ?? (_dateString = Date?.Value.ToString("dd MMMM yyyy") ?? string.Empty); }
		}
		
		public int Percent 
		{
			get
			{
				// -1 is the not-computed sentinel; any computed result, including 0, is reused
				// until an input setter resets it.
				if (_percent == -1)
				{
                    // A missing balance or goal yields 0 instead of dividing.
                    if (Account?.Value == null || Amount == null)
                    {
                        _percent = 0;                       
                    }
                    else
                    {
                        // Saved amount over goal amount as a whole percent, truncated by the int
                        // cast: 2500 of 10000 gives 25, and 3333 of 10000 gives 33.
                        _percent = (int) (Account.Value.Amount / Amount.Amount * 100d);
                    }
					// Savings above the goal are capped, e.g. 15000 of 10000 gives 150 and is
					// stored as 100.
					if (_percent > 100)
						_percent = 100;
				}
				
				return _percent;
			}
			
		}
		
		public string Icon 
		{
			// Built from the lowercased enum name on every read, e.g. TargetType.OTHER gives
			// /Resources/Images/Targets/icn_target_big_other.png.
			get { return string.Format(@"/Resources/Images/Targets/icn_target_big_{0}.png", Type.Value.ToString().ToLower()); }
		}

        public string StaticImageUrl
        {
            // Interpolation turns a null Image or null URL into an empty string, which HaveImage
            // relies on.
            get { return $"{Image?.StaticUrl}"; }
		}
		
		public string DynamicImageUrl 
		{
            get { return $"{Image?.DefaultUrl}"; }
		}

		public bool HaveImage
		{
			// True when either the static or the default URL is non-empty.
			get { return !String.IsNullOrEmpty(StaticImageUrl) || !String.IsNullOrEmpty(DynamicImageUrl); }
		}

		#region Private

		private EnumHolder<TargetType> type;
		private string id;
		private string categoryName;
		private string comment;
		private DateTimeHolder date;
		private Money amount;
		private EnumHolder<TargetStatus> status;
		private string statusDescription;
		private ProductMini account;
		private TargetImage image;
		private string claimId;
			
		
		private string _productId;
		private string _name;		
		private string _title;		
		private string _dateString;		
		/// <summary>
		/// Starts at -1 so the first Percent read computes the value.
		/// </summary>
		private int _percent = -1;
		
		#endregion
    }
}
