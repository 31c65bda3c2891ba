/*
 * Base for tabs: it stores the tab index as Id and provides empty virtual hooks for activation and
 * parent focus changes, which subclasses override as needed.
 */
namespace com.cyvonex.Client.Components
{
    /// <inheritdoc />
    /// <summary>
    /// Generic tab controller
    /// </summary>
    public class TabController : UnityEngine.MonoBehaviour
    {
        // Sructure

        public int Id { get; protected set; }
        
        public virtual void Initialize(int index)
        {
            Id = index;
        }

        /// <summary>
        /// Empty here; overrides such as the shop tab call base first and then add their own work.
        /// </summary>
        public virtual void Activate()
        {
        }
        
        public virtual void Deactivate()
        {
        }

        /// <summary>
        /// On parent initialize
        /// </summary>
        public virtual void OnParentInit()
        {
        }

        /// <summary>
        /// OnParent focused, when changing scenes without initializing
        /// </summary>
        public virtual void OnParentFocused()
        {
        }

        /// <summary>
        /// OnParent unfocused
        /// </summary>
        public virtual void OnParentUnfocused()
        {
        }
    }
}
