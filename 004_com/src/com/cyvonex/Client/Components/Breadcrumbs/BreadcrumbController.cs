/*
 * 'New' marker. Initialize(parent) raises it: the marker shows, a Breadcrumb record is stored under
 * the initiator's identifier (so the callers raise it again next session) and the parent chain
 * shows too. A parent shows while any of its children is raised. Clicking the object (NGUI OnClick)
 * lowers it and deletes the record.
 */
using System.Collections.Generic;
using com.cyvonex.Client.Db;
using UnityEngine;

namespace com.cyvonex.Client.Components.Breadcrumbs
{
    public class BreadcrumbController : MonoBehaviour
    {
        public GameObject Marker;
        public UILabel CounterLabel;
        public BreadcrumbController Parent;

        /// <summary>
        /// Direct children that are currently shown. ChildChanged checks Contains before adding, so
        /// each child is listed at most once.
        /// </summary>
        private readonly List<BreadcrumbController> _raisedChildren = new List<BreadcrumbController>();
        private bool _raised;

        private bool IsShown { get { return _raised || _raisedChildren.Count > 0; } }

        /// <summary>
        /// Read on every use from an IBreadcrumbInitiatorController on the same GameObject. Without
        /// one it is null, and no record is stored or deleted.
        /// </summary>
        private string Identifier
        {
            get
            {
                IBreadcrumbInitiatorController initiator = GetComponent<IBreadcrumbInitiatorController>();
                return initiator != null ? initiator.BreadcrumbIdentifier : null;
            }
        }

        private void Awake()
        {
            Refresh();
        }

        public void Initialize(BreadcrumbController parent)
        {
            // Refusing itself as parent keeps Changed from calling ChildChanged on itself in an
            // endless loop.
            if (parent == this)
            {
                parent = null;
            }
            // When the breadcrumb moves to another parent, it is first removed from the old
            // parent's list, so the old parent stops counting it.
            if (Parent != null && Parent != parent)
            {
                Parent.ChildChanged(this, false);
            }

            Parent = parent;
            _raised = true;

            string identifier = Identifier;
            // The HasObject check means raising the same breadcrumb again does not save a second
            // record.
            if (!string.IsNullOrEmpty(identifier) && !ClientDatabaseProvider.DbInstance.HasObject<Breadcrumb>(identifier))
            {
                ClientDatabaseProvider.DbInstance.SaveObject(new Breadcrumb(identifier));
            }

            Changed();
        }

        private void MarkSeen()
        {
            // Lowering an already lowered breadcrumb does not touch the database and does not
            // propagate.
            if (!_raised)
            {
                return;
            }

            _raised = false;
            string identifier = Identifier;
            if (!string.IsNullOrEmpty(identifier))
            {
                ClientDatabaseProvider.DbInstance.DeleteObject<Breadcrumb>(identifier);
            }

            Changed();
        }

        private void OnClick()
        {
            MarkSeen();
        }

        private void OnDestroy()
        {
            // Without this, a destroyed child would stay in the parent's list and keep the
            // parent's marker shown.
            if (Parent != null)
            {
                Parent.ChildChanged(this, false);
            }
        }

        private void ChildChanged(BreadcrumbController child, bool shown)
        {
            // A change exists only when the list membership would differ. A child already listed
            // that reports shown again changes nothing, and that stops the walk up the chain.
            bool changed = shown ? !_raisedChildren.Contains(child) : _raisedChildren.Contains(child);
            if (!changed)
            {
                return;
            }

            if (shown)
            {
                _raisedChildren.Add(child);
            }
            else
            {
                _raisedChildren.Remove(child);
            }
            Changed();
        }

        private void Changed()
        {
            Refresh();
            if (Parent != null)
            {
                // The child reports IsShown, not _raised, so a seen child that still has raised
                // children keeps its parent shown.
                Parent.ChildChanged(this, IsShown);
            }
        }

        private void Refresh()
        {
            if (Marker != null)
            {
                Marker.SetActive(IsShown);
            }
            if (CounterLabel != null)
            {
                // Only direct children are counted: two raised children show "2", and none shows
                // an empty label.
                CounterLabel.text = _raisedChildren.Count > 0 ? _raisedChildren.Count.ToString() : string.Empty;
            }
        }
    }
}
