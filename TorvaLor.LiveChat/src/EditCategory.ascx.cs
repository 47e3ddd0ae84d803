/*
 * Adds, edits and deletes a chat category within the current portal. On the first load the id
 * comes from the CategoryId query string and is kept in hidCategoryId, and _categoryId is rebuilt
 * from that field on every request. A value of -1 or less means a new category. Save writes the
 * name and the chosen parent, Delete removes the category together with its child categories, and
 * each button ends by redirecting back to the tab.
 */
using System;
using System.Web.UI.WebControls;
using DotNetNuke.Common.Lists;
using TorvaLor.LiveChat.DataModel;

namespace TorvaLor.LiveChat
{
    public partial class EditCategory : ModuleBase
    {
        /// <summary>
        /// Null for a new category. It is set on each request from the hidden field before any
        /// button handler runs.
        /// </summary>
        private int? _categoryId;

        #region Event Handlers

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                LoadSettings();
                LoadControls();
            }

            // Runs on postbacks too, so Save and Delete, which fire after Page_Load, see the
            // current id.
            LoadCategoryId();
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Redirect();
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            this.Delete();
            this.Redirect();
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            this.Save();
            this.Redirect();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Child categories are found in a collection of all categories and saved as deleted first.
        /// Only then is the category itself loaded and deleted.
        /// </summary>
        private void Delete()
        {
            if (!BelongsToPortal(Category.Load(_categoryId)))
                return;

            var deleteChildCategories = new CategoryCollection();
            deleteChildCategories.LoadAll();

            foreach (var category in deleteChildCategories)
            {
                if (category.IsChildCategoryOf(_categoryId))
                    category.MarkAsDeleted();
            }

            deleteChildCategories.Save();

            var categoryParent = Category.Load(_categoryId);
            categoryParent.MarkAsDeleted();
            categoryParent.Save();
        }

        private bool BelongsToPortal(Category category)
        {
            // A null id means a new category; an existing one may only be changed or deleted
            // from its own portal.
            return !_categoryId.HasValue || category.PortalId == PortalId;
        }

        /// <summary>
        /// Offers this portal's categories as possible parents, in parent-tree order. It leaves out
        /// the category itself and its children, so a category cannot be made its own parent or
        /// ancestor.
        /// </summary>
        private void LoadCategoryDropDownList()
        {
            CategoryQuery query = new CategoryQuery();
            query.Where(query.PortalId == PortalId);

            var categoriesCollection = new CategoryCollection();
            categoriesCollection.Load(query);

            foreach (var category in categoriesCollection.SortByParentTree())
            {
                if (!category.IsChildCategoryOf(_categoryId) && category.CategoryId != _categoryId)
                    ddlCategories.Items.Add(new ListItem(category.GetTreeName(), category.CategoryId.ToString()));
            }

            // The None item at index 0 has an empty value, which Save turns into a null parent.
            ddlCategories.Items.Insert(0, new ListItem("None", ""));
        }

        private void LoadCategoryId()
        {
            _categoryId = null;

            // Only -1 or below gives null: a hidden value of 7 gives 7, 0 gives 0, and -1 gives
            // null.
            if (Convert.ToInt32(hidCategoryId.Value) > -1)
                _categoryId = Convert.ToInt32(hidCategoryId.Value);
        }

        private void LoadControls()
        {
            LoadCategoryId();

            var category = Category.Load(_categoryId);
            

            LoadCategoryDropDownList();
            // A null ParentCategoryId prints as an empty string, so it selects the None item.
            if (ddlCategories.Items.FindByValue(category.ParentCategoryId.ToString()) != null)
                ddlCategories.Items.FindByValue(category.ParentCategoryId.ToString()).Selected = true;

            this.txtCategoryName.Text = category.Name;

            // Delete is shown only when an id is present.
            if (_categoryId != null)
                this.btnDelete.Visible = true; // only visible if updating existing record
        }

        private void LoadSettings()
        {
            // A missing CategoryId converts to 0.
            this._categoryId = Convert.ToInt32(Request.QueryString[Params.CategoryId]);
            this.hidCategoryId.Value = _categoryId.ToString();
        }

        private void Redirect()
        {
            Response.Redirect(DotNetNuke.Common.Globals.NavigateURL(this.TabId));
        }

        private void Save()
        {
            int? parentCategoryId = null;
            // An empty selection (None) leaves the parent null.
            if (ddlCategories.SelectedValue != "")
                parentCategoryId = Convert.ToInt32(ddlCategories.SelectedValue);
            
            // Attempt to load Category for updating
            var category = Category.Load(_categoryId);
            // An existing category that belongs to another portal is left unchanged.
            if (!BelongsToPortal(category))
                return;
            // PortalId is always set to the current portal, which is how a new category joins it.
            category.PortalId = PortalId;
            category.ParentCategoryId = parentCategoryId;
            category.Name = txtCategoryName.Text;
            category.Save();
        }

        #endregion
    }
}
