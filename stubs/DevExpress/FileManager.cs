// Stand-in for DevExpress ASPxFileManager: lists, downloads, uploads and deletes the files of a real folder (Settings.RootFolder).
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web
{
    public class FileManagerSettings
    {
        private readonly StateBag state;
        internal FileManagerSettings(StateBag state) { this.state = state; }

        /// <summary>Physical folder or "~/" path; created when missing.</summary>
        public string RootFolder { get { return (string)state["RootFolder"] ?? string.Empty; } set { state["RootFolder"] = value; } }
    }

    public class FileManagerSettingsEditing
    {
        private readonly StateBag state;
        internal FileManagerSettingsEditing(StateBag state) { this.state = state; }

        public bool AllowDelete { get { return (bool?)state["AllowDelete"] ?? false; } set { state["AllowDelete"] = value; } }
        /// <summary>
        /// AllowMove, AllowCreate and AllowRename are stored but never read by this stub, which
        /// offers only delete among the edits, while the real ASPxFileManager uses these flags to
        /// allow moving, creating folders and renaming.
        /// </summary>
        public bool AllowMove { get { return (bool?)state["AllowMove"] ?? false; } set { state["AllowMove"] = value; } }
        public bool AllowCreate { get { return (bool?)state["AllowCreate"] ?? false; } set { state["AllowCreate"] = value; } }
        public bool AllowRename { get { return (bool?)state["AllowRename"] ?? false; } set { state["AllowRename"] = value; } }
    }

    public class FileManagerSettingsUpload
    {
        private readonly StateBag state;
        internal FileManagerSettingsUpload(StateBag state) { this.state = state; }

        public bool Enabled { get { return (bool?)state["UploadEnabled"] ?? true; } set { state["UploadEnabled"] = value; } }
    }

    public class FileManagerFile
    {
        private readonly FileInfo info;
        internal FileManagerFile(FileInfo info) { this.info = info; }

        public string Name { get { return info.Name; } }
        public string FullName { get { return info.FullName; } }
        /// <summary>With the dot, e.g. ".docx".</summary>
        public string Extension { get { return info.Extension.ToLowerInvariant(); } }
        public long Length { get { return info.Length; } }
        public DateTime LastWriteTime { get { return info.LastWriteTime; } }
    }

    public class FileManagerThumbnailCreateEventArgs : EventArgs
    {
        public FileManagerThumbnailCreateEventArgs(FileManagerFile file) { File = file; ThumbnailImage = new ItemImageProperties(); }
        public FileManagerFile File { get; private set; }
        public ItemImageProperties ThumbnailImage { get; private set; }
    }

    public delegate void FileManagerThumbnailCreateEventHandler(object source, FileManagerThumbnailCreateEventArgs e);

    /// <summary>File list of RootFolder; download, delete (SettingsEditing.AllowDelete) and upload (SettingsUpload.Enabled) post back.</summary>
    public class ASPxFileManager : WebControl, IPostBackEventHandler
    {
        private static readonly object EventCustomThumbnail = new object();
        private FileManagerSettings settings;
        private FileManagerSettingsEditing editing;
        private FileManagerSettingsUpload upload;

        public ASPxFileManager() : base(HtmlTextWriterTag.Div) { }

        public FileManagerSettings Settings { get { return settings ?? (settings = new FileManagerSettings(ViewState)); } }
        public FileManagerSettingsEditing SettingsEditing { get { return editing ?? (editing = new FileManagerSettingsEditing(ViewState)); } }
        public FileManagerSettingsUpload SettingsUpload { get { return upload ?? (upload = new FileManagerSettingsUpload(ViewState)); } }

        public event FileManagerThumbnailCreateEventHandler CustomThumbnail
        {
            add { Events.AddHandler(EventCustomThumbnail, value); }
            remove { Events.RemoveHandler(EventCustomThumbnail, value); }
        }

        private DirectoryInfo Folder()
        {
            string root = Settings.RootFolder;
            if (root.Length == 0) return null;
            if (root.StartsWith("~")) root = Page.MapPath(root);
            else if (Path.DirectorySeparatorChar == '/') root = root.Replace('\\', '/');
            DirectoryInfo dir = new DirectoryInfo(root);
            if (!dir.Exists) dir.Create();
            return dir;
        }

        private FileInfo FileOf(string name)
        {
            DirectoryInfo dir = Folder();
            if (dir == null || string.IsNullOrEmpty(name) || Path.GetFileName(name) != name || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) return null;
            FileInfo file = new FileInfo(Path.Combine(dir.FullName, name));
            return file.Exists ? file : null;
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            if (string.IsNullOrEmpty(eventArgument) || !IsEnabled) return;
            string name = eventArgument.Substring(1);
            HttpResponse response = Page.Response;
            switch (eventArgument[0])
            {
                case 'D':
                    FileInfo file = FileOf(name);
                    if (file == null) return;
                    response.Clear();
                    response.ContentType = MimeMapping.GetMimeMapping(file.Name);
                    response.AddHeader("Content-Disposition", "attachment; filename=\"" + file.Name.Replace("\"", "") + "\"");
                    response.TransmitFile(file.FullName);
                    response.End();
                    break;
                case 'X':
                    FileInfo deleted = SettingsEditing.AllowDelete ? FileOf(name) : null;
                    if (deleted != null) deleted.Delete();
                    break;
                case 'U':
                    HttpPostedFile posted = Page.Request.Files[UniqueID + "$U"];
                    DirectoryInfo dir = Folder();
                    if (!SettingsUpload.Enabled || dir == null || posted == null || posted.ContentLength == 0) return;
                    // The stub saves any non-empty posted file under its own name in the root
                    // folder and replaces a file that already has that name; it has no upload
                    // validation settings for allowed extensions or size as the real control has.
                    posted.SaveAs(Path.Combine(dir.FullName, Path.GetFileName(posted.FileName.Replace('\\', '/'))));
                    break;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Js.Register(this, null);
            if (SettingsUpload.Enabled && Page.Form != null) Page.Form.Enctype = "multipart/form-data";
        }

        private string PostBack(string argument)
        {
            return "__doPostBack('" + HttpUtility.JavaScriptStringEncode(UniqueID) + "','" + HttpUtility.JavaScriptStringEncode(argument) + "'); return false;";
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            DirectoryInfo dir = Folder();
            writer.Write("<table cellspacing=\"0\" cellpadding=\"3\" style=\"border-collapse:collapse;width:100%\">");
            FileInfo[] files = dir == null ? new FileInfo[0] : dir.GetFiles();
            Array.Sort(files, (a, b) => string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase));
            if (files.Length == 0) writer.Write("<tr><td>Nenhum arquivo.</td></tr>");
            // Only files directly inside the root folder are listed; unlike the real file manager,
            // there is no folder tree and no way to open subfolders.
            foreach (FileInfo info in files)
            {
                FileManagerThumbnailCreateEventArgs args = new FileManagerThumbnailCreateEventArgs(new FileManagerFile(info));
                FileManagerThumbnailCreateEventHandler handler = (FileManagerThumbnailCreateEventHandler)Events[EventCustomThumbnail];
                if (handler != null) handler(this, args);
                writer.Write("<tr style=\"border-bottom:1px solid #ddd\"><td style=\"width:36px\">");
                // An image appears only when a CustomThumbnail handler sets the Url; without one
                // the stub leaves the cell empty, whereas the real control shows its default
                // file-type icons.
                if (!string.IsNullOrEmpty(args.ThumbnailImage.Url))
                    writer.Write("<img src=\"" + HttpUtility.HtmlAttributeEncode(ResolveUrl(args.ThumbnailImage.Url)) + "\" alt=\"\" style=\"width:32px;height:32px\" />");
                writer.Write("</td><td><a href=\"#\" onclick=\"" + HttpUtility.HtmlAttributeEncode(PostBack("D" + info.Name)) + "\">" + HttpUtility.HtmlEncode(info.Name) + "</a></td>");
                writer.Write("<td style=\"text-align:right\">" + Math.Max(1, (info.Length + 1023) / 1024) + " KB</td>");
                writer.Write("<td>" + info.LastWriteTime.ToString("g") + "</td><td>");
                if (SettingsEditing.AllowDelete && IsEnabled)
                    writer.Write("<a href=\"#\" onclick=\"" + HttpUtility.HtmlAttributeEncode("if (confirm('Excluir o arquivo?')) " + PostBack("X" + info.Name)) + "\">Excluir</a>");
                writer.Write("</td></tr>");
            }
            writer.Write("</table>");
            if (SettingsUpload.Enabled && IsEnabled)
                writer.Write("<div style=\"padding:4px\"><input type=\"file\" name=\"" + UniqueID + "$U\" /> <input type=\"button\" value=\"Enviar\" onclick=\"" +
                    HttpUtility.HtmlAttributeEncode(PostBack("U")) + "\" /></div>");
        }
    }
}
