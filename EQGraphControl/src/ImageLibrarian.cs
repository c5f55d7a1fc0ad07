/*
 * Caches images under integer handles in one process-wide instance, loading them from this
 * assembly's embedded resources or from files on first lookup and reusing the cached item
 * afterwards. ImageInfoItem holds one image, a rotated copy built on first request, and a content
 * hash. ImageLibrarian hands out handles from a counter, stores items in a handle-keyed table, and
 * matches in-memory images either by reference or by type, size and MD5 hash. A garbage-collection
 * tag lets callers stamp items in use, and an integration map forwards old handles while
 * Integrating is set. Clear resets the counter, so handles issued before it can later name other
 * images.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;
using LACUtilities;

namespace EQGraphControl
{
    public class ImageInfoItem
    {
        /// <summary>
        /// Marks an item with no slot in the library: empty names, failed loads, null images and
        /// failed handle lookups all use it.
        /// </summary>
        public const int BogusHandle = -1;

        private readonly int _handle;
        private Image _image;
        private Image _imageFlipped;
        private readonly ResType _resType;
        private readonly string _resourceName;

        public ImageInfoItem()
        {
            _handle = BogusHandle;
            _image = null;
            _imageFlipped = null;
            ImageHash = null;
            _resType = ResType.UNKNOWN;
            _resourceName = null;
            GarbageCollectionTag = 0;
        }

        /// <summary>
        /// imgHash is stored as given, not recomputed. The rotated copy is built right away when
        /// flipped is true.
        /// </summary>
        public ImageInfoItem(int handle, string resourceName, Image image, bool flipped, ResType resType, string imgHash)
        {
            _handle = handle;
            _image = image;
            ImageHash = imgHash;
            if (flipped)
            {
                FlipImage();
            }
            _resourceName = resourceName;
            _resType = resType;
            GarbageCollectionTag = 0;
        }

        /// <summary>
        /// Computes the hash by saving the image to memory; a null image or a failed save gives an
        /// empty hash.
        /// </summary>
        public ImageInfoItem(int handle, string resourceName, Image image, bool flipped, ResType resType)
            : this(handle, resourceName, image, flipped, resType, ImageLibrarian.MakeImageHash(image))
        {
        }

        /// <summary>
        /// Hidden keeps the forms designer from writing these properties into generated code, and
        /// DefaultValue gives the value the designer treats as unchanged.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.DefaultValue(BogusHandle)]
        public int Handle
        {
            get { return _handle; }
        }

        [System.ComponentModel.DefaultValue(null)]
        public Image Image
        {
            get { return _image; }
            // Replacing the image leaves ImageFlipped and ImageHash as they were, since FlipImage
            // builds a copy only when none exists yet.
            set { this._image = value; }
        }

        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.DefaultValue(null)]
        public Image ImageFlipped
        {
            get { return _imageFlipped; }
        }

        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.DefaultValue(null)]
        public string ImageHash {get;set;}

        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.DefaultValue(ResType.UNKNOWN)]
        public ResType ResType
        {
            get { return _resType; }
        }

        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.DefaultValue(null)]
        public string ResourceName
        {
            get { return _resourceName; }
        }

        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.DefaultValue(0)]
        public int GarbageCollectionTag { get; set; }

        public void FlipImage()
        {
            // Builds the rotated copy once, as a new Bitmap so the original stays untouched.
            // Rotate90FlipX turns it a quarter turn and mirrors it, which swaps width and height.
            // Without an image, ImageFlipped stays null.
            if (_imageFlipped == null && _image != null)
            {
                _imageFlipped = new Bitmap(_image);
                _imageFlipped.RotateFlip(RotateFlipType.Rotate90FlipX);
            }
        }
    }


    public class ImageLibrarian
    {
        /// <summary>
        /// Handle-keyed table over DictionaryBase's Hashtable. Add overwrites any item with the
        /// same handle, and the indexer returns null for an unknown handle, which MarkItem and
        /// GetImage rely on.
        /// </summary>
        private class ImageDictionary : DictionaryBase
        {
            public ImageDictionary()
            {
                Dictionary.Clear();
            }
            public void Add(ImageInfoItem item)
            {
                Dictionary[item.Handle] = item;
            }

            public ImageInfoItem this[int handle]
            {
                get { return (ImageInfoItem) Dictionary[handle]; }
            }
        }

        private class IntegrationList : DictionaryBase
        {
            public IntegrationList()
            {
                Dictionary.Clear();
            }

            public int this[int oldHandle]
            {
                // Maps an old handle to its new one. For a missing entry the null result fails to
                // unbox to int and throws NullReferenceException, so every handle forwarded must
                // be present.
                get { return (int)Dictionary[oldHandle]; }
            }
        }

        // Singleton pattern (see GoF, pg 127)
        private static readonly ImageLibrarian _Instance;
        private readonly ImageDictionary _dictionary;
        private readonly IntegrationList _integrationList;
        /// <summary>
        /// Last handle issued. It is 0 after construction or Clear, so the first item gets 1.
        /// </summary>
        private int _lastHandle;
        private bool _integrating;
        private int _gcTag;

        private static readonly MD5 Md5;
        /// <summary>
        /// One MD5 instance serves every MakeImageHash call. The static constructor runs before
        /// Instance or MakeImageHash is first used.
        /// </summary>
        static ImageLibrarian()
        {
            Md5 = new MD5CryptoServiceProvider();
            _Instance = new ImageLibrarian();
        }

        public static ImageLibrarian Instance
        {
            get { return _Instance; }
        }

        private ImageLibrarian()
        {
            _dictionary = new ImageDictionary();
            _integrationList = new IntegrationList();
        }

        /// <summary>
        /// The accessors are empty, so handlers are never stored and never called.
        /// </summary>
        public event VoidFunctionDelegate Serializing
        {
            add { }
            remove { }
        }

        // Allocate new info item

        public ImageInfoItem NewImageInfo(string resourceName, ResType resType, bool flipped)
        {
            // The handle is taken before loading, so an empty name or a failed load still uses up
            // a counter value.
            int handle = NextHandle();
            Image image = null;
            try
            {
                if (!string.IsNullOrEmpty(resourceName))
                {
                    // A resType other than THIS_DLL or FILE loads nothing but keeps a valid
                    // handle, giving an item with a null image.
                    switch (resType)
                    {
                        case ResType.THIS_DLL:
                            // Bitmap(Type, string) reads a manifest resource from Resfinder's
                            // assembly, with the name qualified by Resfinder's namespace.
                            image = new Bitmap(typeof(Resfinder), resourceName);
                            break;
                        case ResType.FILE:
                            image = Image.FromFile(resourceName);
                            break;
                    }
                }
                else
                {
                    handle = ImageInfoItem.BogusHandle;
                }
            }
            catch (Exception ex)
            {
                // Any load error shows the exception text in a message box and yields an item with
                // BogusHandle, an empty name and no image, which callers then do not store.
                handle = ImageInfoItem.BogusHandle;
                resourceName = "";
                image = null;
                BaseMessageBox.Show(ex.ToString());
            }

            // Not stored here; the LookupResource overloads add it when its handle is not
            // BogusHandle.
            return new ImageInfoItem(handle, resourceName, image, flipped, resType);
        }

        private ImageInfoItem NewImageInfo( Image image, ResType resType, string imageHash)
        {
            int handle = NextHandle();
            // A made-up name, such as "<<<7>>>" for handle 7, since in-memory images have no
            // resource name.
            string resourceName = "<<<" + handle + ">>>";
            return new ImageInfoItem(handle, resourceName, image, false, resType, imageHash);
        }

        private int NextHandle()
        {
            return ++_lastHandle;
        }

        /// <summary>
        /// Resets the counter without telling holders of earlier handles, so a handle issued before
        /// Clear may later identify a different image.
        /// </summary>
        public void Clear()
        {
            _lastHandle = 0;
            _dictionary.Clear();
            _integrationList.Clear();
            _gcTag = 0;
        }

        public void SetNextGarbageCollectionTag()
        {
            // Starts a marking pass: after the increment, items still carrying an older tag are
            // the ones no MarkItem call reached.
            _gcTag++;
        }

        public int GarbageCollectionTag
        {
            get { return _gcTag; }
        }

        public void MarkItem(int handle)
        {
            ImageInfoItem item = _dictionary[handle];
            // Unknown handles come back null from the table and are ignored.
            if (item != null)
            {
                item.GarbageCollectionTag = _gcTag;
            }
        }

        public bool Integrating
        {
            get { return _integrating; }
            set
            {
                // Turning integration on and turning it off both empty the forwarding map.
                _integrating = value;
                _integrationList.Clear();

            }
        }

        /// <summary>
        /// Outside integration the handle passes through unchanged. During integration, every
        /// handle asked for must be in the map, or the lookup throws.
        /// </summary>
        public int GetForwardingHandle(int handle)
        {
            if (!_integrating)
            {
                return handle;
            }
            return _integrationList[handle];
        }

        /// <summary>
        /// Returns null for unknown handles. The flipped copy is built on first request and then
        /// reused.
        /// </summary>
        public Image GetImage(int handle, bool getFlipped)
        {
            ImageInfoItem item = _dictionary[handle];
            if (item != null)
            {
                if (getFlipped)
                {
                    item.FlipImage();
                    return item.ImageFlipped;
                }
                return item.Image;
            }
            return null;
        }

        /// <summary>
        /// Linear scan for the first item with a matching name and type. Unlike the LookupResource
        /// overloads, it never loads or stores anything.
        /// </summary>
        public int LookupHandle(string resourceName, ResType resType)
        {
            foreach (DictionaryEntry entry in _dictionary)
            {
                ImageInfoItem item = (ImageInfoItem)entry.Value;
                if (item.ResourceName == resourceName && item.ResType == resType)
                {
                    return item.Handle;
                }
            }
            return ImageInfoItem.BogusHandle;
        }

        /// <summary>
        /// Gives the same result as the table's indexer, but scans every entry; returns null when
        /// the handle is absent.
        /// </summary>
        public ImageInfoItem LookupResource(int handle)
        {
            foreach (DictionaryEntry entry in _dictionary)
            {
                ImageInfoItem item = (ImageInfoItem)entry.Value;
                if (item.Handle == handle)
                {
                    return item;
                }
            }
            return null; // not found
        }

        /// <summary>
        /// Loads and caches on a miss. A failed load is not cached, so each later call retries it
        /// and shows the error again.
        /// </summary>
        public ImageInfoItem LookupResource(string resourceName, ResType resType)
        {
            foreach (DictionaryEntry entry in _dictionary)
            {
                ImageInfoItem item = (ImageInfoItem)entry.Value;
                if (item.ResourceName == resourceName && item.ResType == resType)
                {
                    return item;
                }
            }
            // fall through if not found

            var newItem = NewImageInfo(resourceName, resType, false);
            if (newItem.Handle != ImageInfoItem.BogusHandle)
            {
                _dictionary.Add(newItem);
            }
            return newItem;
        }

        // This version will lookup THIS_DLL or SPECIAL types of resources

        public ImageInfoItem LookupResource(string resourceName)
        {
            // Matches THIS_DLL or SPECIAL items by name alone and skips a FILE item with the same
            // name. On a miss it loads the name as a THIS_DLL resource.
            foreach (DictionaryEntry entry in _dictionary)
            {
                ImageInfoItem item = (ImageInfoItem)entry.Value;
                if (item.ResourceName == resourceName)
                {
                    if (item.ResType == ResType.THIS_DLL || item.ResType == ResType.SPECIAL)
                    {
                        return item;
                    }
                }
            }
            // fall through if not found

            var newItem = NewImageInfo(resourceName, ResType.THIS_DLL, false);
            if (newItem.Handle != ImageInfoItem.BogusHandle)
            {
                _dictionary.Add(newItem);
            }
            return newItem;
        }

        public ImageInfoItem LookupResource( Image image, ResType resType)
        {
            // A null image gives a BogusHandle item that is not stored.
            if (image == null)
            {
                return new ImageInfoItem(ImageInfoItem.BogusHandle, null, null, false, ResType.UNKNOWN);
            }
            string hash = MakeImageHash(image);

            foreach (DictionaryEntry entry in _dictionary)
            {
                ImageInfoItem item = (ImageInfoItem)entry.Value;

                // Reference equality is checked first and ignores resType, so the same Image
                // object always maps back to its existing item.
                if (image == item.Image)
                {
                    return item; // exact match
                }

                // A content match needs the same resType and size before any hashing. Stored items
                // that lack a hash get one computed now, and it is kept.
                if (item.ResType == resType && item.Image != null
                    && item.Image.Height == image.Height
                    && item.Image.Width == image.Width)
                {
                    if (String.IsNullOrEmpty(item.ImageHash))
                    {
                        item.ImageHash = MakeImageHash(item.Image);
                    }
                    // An empty hash, from a failed save, never matches, so such an image is stored
                    // again under a new handle.
                    if (!String.IsNullOrEmpty(hash) && item.ImageHash.Equals(hash))
                    {
                        return item; // image was a duplicate
                    }
                }
            }
            // fall through if not found

            var newItem = NewImageInfo(image, resType, hash);
            if (newItem.Handle != ImageInfoItem.BogusHandle)
            {
                _dictionary.Add(newItem);
            }

            return newItem;


        }

        public static string MakeImageHash(Image image)
        {
            if (image == null)
            {
                return String.Empty;
            }

            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // Hashes the encoded bytes in the image's original format, not its pixels, so
                    // the same picture stored in two file formats gets two different hashes.
                    image.Save(ms, image.RawFormat);
                    var image_array = ms.ToArray();

                    // Base64 of the 16-byte MD5 digest, always 24 characters.
                    return Convert.ToBase64String(Md5.ComputeHash(image_array));
                }
            }
            catch (Exception ex)
            {
                // On any error the exception text is shown in a message box and the empty string
                // is returned, which LookupResource treats as no match.
                BaseMessageBox.Show(ex.ToString());
                return String.Empty;
            }
        }

        /// <summary>
        /// Matches by name and type only, and ignores the image argument when an item is found.
        /// Otherwise it stores the image under a new handle with no hash or size comparison; the
        /// constructor computes the hash.
        /// </summary>
        public ImageInfoItem LookupResource(string resourceName, Image image, ResType resType)
        {
            foreach (DictionaryEntry entry in _dictionary)
            {
                ImageInfoItem item = (ImageInfoItem)entry.Value;
                if (item.ResourceName == resourceName && item.ResType == resType)
                {
                    return item;
                }
            }
            // fall through if not found

            ImageInfoItem newItem = new ImageInfoItem(NextHandle(), resourceName, image, false, resType);
            _dictionary.Add(newItem);
            return newItem;
        }

        /// <summary>
        /// Goes through LookupResource(name, type), so it can load and cache the image. After a
        /// failed load, both Image and ImageFlipped are null.
        /// </summary>
        public Image LookupImage(string resourceName, ResType resType, bool getFlipped)
        {
            var item = LookupResource(resourceName, resType);
            if (getFlipped)
            {
                item.FlipImage();
                return item.ImageFlipped;
            }
            return item.Image;
        }
    }
}
