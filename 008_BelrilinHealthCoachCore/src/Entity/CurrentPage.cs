/*
 * Pairs a page identifier with its page type; PageName is typed object, so callers must know which
 * value type they stored.
 */
namespace Belrilin.HealthCoach.Core.Entity
{

    public class CurrentPage
    {
        private object _PageName;
        public object PageName
        {
            get { return _PageName; }
            set { _PageName = value; }
        }
        
        private Enums.PageType _PageType;
        public Enums.PageType PageType
        {
            get { return _PageType; }
            set { _PageType = value; }
        }
    }
}
