/*
 * Reads XML documents embedded as manifest resources in the assembly and turns them into sprite
 * sheets, offset tables, animation sequences and whole levels. Each loader walks its document once
 * with a forward-only XmlReader. It keeps the enclosing block in a string, so a child element is
 * accepted only inside the right parent, and it matches element names without regard to case.
 * LoadLevel ties the rest together: elements in its resources block call LoadSpriteSheet,
 * LoadSpriteOffsets and LoadSpriteAnimation and store the results under names in a resource list.
 * Later layer and spawn elements look those names up, so resources must come earlier in the file
 * than the elements that use them. A collision image named on the level element is turned into a
 * tile grid by LoadCollisionData.
 */
#region Using
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.IO;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using AlienInvasion.SpriteFunctions;
using AlienInvasion.LevelFunctions;
using AlienInvasion.PlayerFunctions;
using AlienInvasion.SpriteCollection;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
#endregion

namespace AlienInvasion.FileTypes
{
    /// <summary>
    /// Keeps no fields; every loader holds its parsing state in locals, so calls do not depend on
    /// each other and can be made in any order.
    /// </summary>
    static class FileReader
    {
        /// <summary>
        /// Loads a sprite sheet's data into memory and returns the sheet.
        /// </summary>
        /// <param name="contentManager">Used to grab the sprite sheet's texture.</param>
        /// <param name="fileName">Path to the sprite sheet definition file.</param>
        /// <returns>A sprite sheet, or null if the definition file was bad.</returns>
        public static SpriteSheet? LoadSpriteSheet(ContentManager contentManager, string fileName)
        {
            // Equals "spritesheet" only between a spritesheet start tag and its end tag, and
            // drawrectangle or drawoffset elements outside that span are skipped. XmlReader
            // reports no EndElement for an empty element such as <spritesheet/>, so in that form
            // the block stays open.
            string currentBlock = "";
            // One Rectangle is reused for every drawrectangle element. Because Rectangle is a
            // struct, each Add stores a copy, and all four fields are reassigned every time, so no
            // value carries over from one element to the next.
            Rectangle drawRect = Rectangle.Empty;
            Vector2 drawOffset = Vector2.Zero;
            // Stays null unless a spritesheet element carries a texture attribute; that null is
            // what makes the method return null. If several spritesheet elements name textures,
            // the last one loaded wins.
            Texture2D gfxFile = null;

            // Both lists are filled independently in file order, and the method never compares
            // their counts, so the n-th rectangle pairs with the n-th offset only by position.
            List<Rectangle> rectList = new List<Rectangle>();
            List<Vector2> offsetList = new List<Vector2>();

            /* Open the file and find SpriteSheet block to read from */
            using Stream fileStream = typeof(FileReader).Assembly.GetManifestResourceStream(fileName);
            using XmlReader reader = XmlReader.Create(fileStream);

            /* Begin reading the file */
            while (reader.Read())
            {
                // Only Element and EndElement nodes change state; text, comments, whitespace and
                // declarations fall through the switch untouched.
                switch (reader.NodeType)
                {
                    // Attributes are read while the reader sits on the start tag, before the next
                    // Read moves it on.
                    case XmlNodeType.Element:
                        // Lowercasing makes element matching case-insensitive, so <SpriteSheet>
                        // and <spritesheet> both match. Attribute names passed to GetAttribute are
                        // not lowercased and must match exactly.
                        switch (reader.Name.ToLower())
                        {
                            /* Found the start of a SpriteSheet block */
                            case "spritesheet":
                                // The block is opened before the attribute check, so a spritesheet
                                // element with no attributes still accepts rectangles and offsets,
                                // but the method returns null at the end.
                                currentBlock = "spritesheet";
                                if (reader.HasAttributes)
                                {
                                    /* Try to load the texture */
                                    string textureName = reader.GetAttribute("texture");
                                    // This break only leaves the inner switch. The block stays
                                    // open, so later rectangles are still collected even though no
                                    // texture was loaded.
                                    if (textureName == null) break;
                                    // The texture name is a content asset name resolved by the
                                    // caller's ContentManager, not a path to an embedded resource
                                    // like fileName.
                                    gfxFile = contentManager.Load<Texture2D>(textureName);
                                }
                                break;
                            /* Found a DrawRectangle block */
                            case "drawrectangle":
                                /* If it has attributes and we're in the right block read them */
                                if (!reader.HasAttributes || currentBlock != "spritesheet") break;

                                // The four strings stay null for attributes that are absent, and
                                // each null becomes a zero field below.
                                string x, y, w, h;
                                x = reader.GetAttribute("x");
                                y = reader.GetAttribute("y");
                                w = reader.GetAttribute("width");
                                h = reader.GetAttribute("height");

                                // Parsing as a double and then casting truncates toward zero:
                                // "12.7" gives 12 and "-3.9" gives -3. Text that is not a number
                                // makes Convert throw a FormatException, which leaves this method.
                                if (x != null)
                                    drawRect.X = (int)Convert.ToDouble(x, CultureInfo.InvariantCulture);
                                else
                                    drawRect.X = 0;

                                // The same truncation applies to y, so "40.99" becomes 40.
                                if (y != null)
                                    drawRect.Y = (int)Convert.ToDouble(y, CultureInfo.InvariantCulture);
                                else
                                    drawRect.Y = 0;

                                // A missing width gives a rectangle zero pixels wide; nothing
                                // rejects zero or negative sizes.
                                if (w != null)
                                    drawRect.Width = (int)Convert.ToDouble(w, CultureInfo.InvariantCulture);
                                else
                                    drawRect.Width = 0;

                                // With a missing height the rectangle is still added, so every
                                // accepted drawrectangle element adds exactly one entry.
                                if (h != null)
                                    drawRect.Height = (int)Convert.ToDouble(h, CultureInfo.InvariantCulture);
                                else
                                    drawRect.Height = 0;

                                // The rectangle is appended in file order, and its position in the
                                // list is its index in the finished sheet.
                                rectList.Add(drawRect);

                                break;
                            /* Found a DrawOffset block */
                            case "drawoffset":
                                /* If it has an x and y and we're in the right block read them */
                                if (!reader.HasAttributes || currentBlock != "spritesheet") break;

                                // The new names are needed because all case sections of a C#
                                // switch share one scope, and x and y are already declared in the
                                // drawrectangle section.
                                string x2, y2;
                                x2 = reader.GetAttribute("x");
                                y2 = reader.GetAttribute("y");

                                // The value is truncated to an integer before it is stored in the
                                // float field, so "2.5" is stored as 2.0f.
                                if (x2 != null)
                                    drawOffset.X = (int)Convert.ToDouble(x2, CultureInfo.InvariantCulture);
                                else
                                    drawOffset.X = 0;

                                // A missing y offset becomes 0, so <drawoffset x="4"/> yields (4,
                                // 0).
                                if (y2 != null)
                                    drawOffset.Y = (int)Convert.ToDouble(y2, CultureInfo.InvariantCulture);
                                else
                                    drawOffset.Y = 0;

                                // Each accepted drawoffset element adds one vector, whether or not
                                // either attribute was present.
                                offsetList.Add(drawOffset);
                                break;
                        }
                        // Leaves the outer NodeType switch after handling a start tag.
                        break;

                    // An end tag only closes a block; it never adds data.
                    case XmlNodeType.EndElement:
                        switch (reader.Name.ToLower())
                        {
                            /* End of SpriteSheet block */
                            case "spritesheet":
                                // Closing the block means drawrectangle or drawoffset elements
                                // after </spritesheet> are ignored until another spritesheet
                                // element opens.
                                currentBlock = "";
                                break;
                        }
                        break;

                }
            }
            // A document with rectangles but no loadable texture still yields null, and the
            // collected rectangles and offsets are discarded.
            if (gfxFile == null) return null;
            // ToArray copies the lists into fixed arrays, so the returned sheet does not share
            // storage with the lists.
            return new SpriteSheet(gfxFile, rectList.ToArray(), offsetList.ToArray());
        }

        /// <summary>
        /// Loads a sprite offsets file for drawing sprites on screen
        /// </summary>
        /// <param name="fileName">Path to the sprite offsets definition file</param>
        /// <param name="spriteOffsets">Array of rectangles describing the areas of the sprites in the sprite sheet</param>
        /// <param name="drawOffsets">Array of vectors describing onscreen draw offsets for the sprites</param>
        public static void LoadSpriteOffsets(string fileName, out Rectangle[] spriteOffsets, out Vector2[] drawOffsets)
        {
            // Only the name of the block differs from LoadSpriteSheet: here rectangles and offsets
            // count only inside a spriteoffsets element, and no texture is loaded.
            string currentBlock = "";
            // The same struct-copy reuse as in LoadSpriteSheet: every field is reassigned before
            // each Add.
            Rectangle drawRect = Rectangle.Empty;
            Vector2 drawOffset = Vector2.Zero;

            // Filled in file order and never checked against each other's length.
            List<Rectangle> rectList = new List<Rectangle>();
            List<Vector2> offsetList = new List<Vector2>();

            /* Open the file and find SpriteOffsets block to read from */
            using Stream fileStream = typeof(FileReader).Assembly.GetManifestResourceStream(fileName);
            using XmlReader reader = XmlReader.Create(fileStream);

            /* Begin reading the file */
            while (reader.Read())
            {
                // Only start and end tags are handled; every other node type is passed over.
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        // Element names are lowercased, so matching ignores case while attribute
                        // names still have to match exactly.
                        switch (reader.Name.ToLower())
                        {
                            /* Found the start of a SpriteOffsets block */
                            case "spriteoffsets":
                                // The spriteoffsets element carries no attributes that are read;
                                // it only opens the block.
                                currentBlock = "spriteoffsets";
                                break;
                            /* Found a DrawRectangle block */
                            case "drawrectangle":
                                /* If it has attributes and we're in the right block read them */
                                if (!reader.HasAttributes || currentBlock != "spriteoffsets") break;

                                // Absent attributes stay null here and become 0 below.
                                string x, y, w, h;
                                x = reader.GetAttribute("x");
                                y = reader.GetAttribute("y");
                                w = reader.GetAttribute("width");
                                h = reader.GetAttribute("height");

                                // Truncates toward zero after parsing with the invariant culture,
                                // so a decimal comma such as "1,5" cannot be read as one and a
                                // half.
                                if (x != null)
                                    drawRect.X = (int)Convert.ToDouble(x, CultureInfo.InvariantCulture);
                                else
                                    drawRect.X = 0;

                                // A missing y gives Y = 0.
                                if (y != null)
                                    drawRect.Y = (int)Convert.ToDouble(y, CultureInfo.InvariantCulture);
                                else
                                    drawRect.Y = 0;

                                // A missing width gives Width = 0; such a rectangle is still
                                // added.
                                if (w != null)
                                    drawRect.Width = (int)Convert.ToDouble(w, CultureInfo.InvariantCulture);
                                else
                                    drawRect.Width = 0;

                                // A missing height gives Height = 0.
                                if (h != null)
                                    drawRect.Height = (int)Convert.ToDouble(h, CultureInfo.InvariantCulture);
                                else
                                    drawRect.Height = 0;

                                // Appended in file order, which becomes the rectangle's index in
                                // spriteOffsets.
                                rectList.Add(drawRect);
                                break;
                            /* Found a DrawOffset block */
                            case "drawoffset":
                                /* If it has an x and y and we're in the right block read them */
                                if (!reader.HasAttributes || currentBlock != "spriteoffsets") break;

                                // Separate names are needed because switch sections share one
                                // scope.
                                string x2, y2;
                                x2 = reader.GetAttribute("x");
                                y2 = reader.GetAttribute("y");

                                // Truncated to an integer before it becomes a float, so "-1.5"
                                // gives -1.
                                if (x2 != null)
                                    drawOffset.X = (int)Convert.ToDouble(x2, CultureInfo.InvariantCulture);
                                else
                                    drawOffset.X = 0;

                                // A missing y offset becomes 0.
                                if (y2 != null)
                                    drawOffset.Y = (int)Convert.ToDouble(y2, CultureInfo.InvariantCulture);
                                else
                                    drawOffset.Y = 0;

                                // One vector per accepted drawoffset element.
                                offsetList.Add(drawOffset);

                                break;
                        }
                        break;

                    // Only the spriteoffsets end tag changes state here.
                    case XmlNodeType.EndElement:
                        switch(reader.Name.ToLower())
                        {
                            /* End of SpriteOffsets block */
                            case "spriteoffsets":
                                // After this, drawrectangle and drawoffset elements are ignored
                                // until another spriteoffsets element opens.
                                currentBlock = "";
                                break;
                        }
                        break;

                }
            }

            // Both out arrays are always assigned and are never null, though they can be empty
            // when the document holds no accepted elements. A fileName that matches no embedded
            // resource gives a null stream, and XmlReader.Create then throws before this point.
            spriteOffsets = rectList.ToArray();
            drawOffsets = offsetList.ToArray();
        }

        /// <summary>
        /// Loads a sprite animation file, describing how animations should run for a sprite
        /// </summary>
        /// <param name="fileName">Path to the sprite animation file to read from</param>
        /// <returns>List of sprite animation sequences</returns>
        public static SpriteAnimationSequence[] LoadSpriteAnimation(string fileName)
        {
            // Holds "", "spriteanimations" or "spriteanimations.animation". The dotted form
            // records that the reader is inside an animation inside the root block.
            string currentBlock = "";
            // Receives one sequence for each animation element that is closed inside the root
            // block, in file order.
            List<SpriteAnimationSequence> sequences = new List<SpriteAnimationSequence>();

            /* Data of the sequence being read */
            List<SpriteAnimationFrame> currentFrames = null;
            // Carries the total of the animation being read until its end tag builds the sequence.
            double currentLength = 0;
            // The loop value parsed from the animation element, truncated to an integer.
            int currentLoop = 0;

            /* Open the file and find SpriteAnimations block to read from */
            using Stream fileStream = typeof(FileReader).Assembly.GetManifestResourceStream(fileName);
            using XmlReader reader = XmlReader.Create(fileStream);

            /* Begin reading the file */
            while (reader.Read())
            {
                // Start tags open blocks or add frames, and end tags close blocks and emit
                // sequences.
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        // Lowercased, so element names match regardless of case.
                        switch (reader.Name.ToLower())
                        {
                            /* Found the start of a SpriteAnimation block */
                            case "spriteanimations":
                                // Opens the root block; an animation element is only accepted
                                // after this.
                                currentBlock = "spriteanimations";
                                break;
                            /* Found the start of a Animation block */
                            case "animation":
                                // An animation outside the root block, or nested inside another
                                // animation, is ignored because the block then has a different
                                // value.
                                if (currentBlock != "spriteanimations") break;

                                // Changing the block here is what lets frame elements be accepted
                                // and what tells the animation end tag to build a sequence.
                                currentBlock = "spriteanimations.animation";
                                // A fresh list for each animation, so sequences never share
                                // frames.
                                currentFrames = new List<SpriteAnimationFrame>();
                                // When only one of the two attributes is present, the other is
                                // reset to 0 below.
                                if (reader.HasAttributes)
                                {
                                    string length, loop;
                                    // The attribute is named total but is stored as the sequence's
                                    // length.
                                    length = reader.GetAttribute("total");
                                    loop = reader.GetAttribute("loop");

                                    // Kept as a double, so fractional totals such as "1.5"
                                    // survive.
                                    if (length != null)
                                        currentLength = Convert.ToDouble(length, CultureInfo.InvariantCulture);
                                    else
                                        currentLength = 0;

                                    // Truncated to an integer: "2.9" gives a loop value of 2.
                                    if (loop != null)
                                        currentLoop = (int)Convert.ToDouble(loop, CultureInfo.InvariantCulture);
                                    else
                                        currentLoop = 0;
                                }
                                break;

                            /* Found a frame block */
                            case "frame":
                                /* We are in an animation block */
                                if (reader.HasAttributes && currentBlock == "spriteanimations.animation")
                                {
                                    /* Get start and gfxindex */
                                    string startCount, graphicIndex;
                                    // start is the frame's start time and gfxindex the index of
                                    // the graphic it shows.
                                    startCount = reader.GetAttribute("start");
                                    graphicIndex = reader.GetAttribute("gfxindex");

                                    // Defaults used when an attribute is missing: start 0 and
                                    // graphic index 0.
                                    double start = 0;
                                    int index = 0;

                                    // The start time keeps its fraction because it stays a double.
                                    if (startCount != null)
                                        start = Convert.ToDouble(startCount, CultureInfo.InvariantCulture);
                                    // The graphic index is truncated, so "3.7" selects index 3.
                                    if (graphicIndex != null)
                                        index = (int)Convert.ToDouble(graphicIndex, CultureInfo.InvariantCulture);

                                    /* Add it to the frame list */
                                    currentFrames.Add(new SpriteAnimationFrame(index, start));
                                }
                                // Frames outside an animation, or with no attributes, are dropped
                                // without notice.
                                break;
                        }
                        break;

                    case XmlNodeType.EndElement:
                        // End tags close the nesting one level at a time.
                        switch (reader.Name.ToLower())
                        {
                            /* End of SpriteAnimations block */
                            case "spriteanimations":
                                // Closing the root block means later animation elements are
                                // ignored.
                                currentBlock = "";
                                break;

                            /* End of animation block */
                            case "animation":
                                // The check keeps an animation end tag that was never accepted
                                // from producing a sequence.
                                if (currentBlock == "spriteanimations.animation")
                                {
                                    // Returning to the root block allows the next sibling
                                    // animation to be read.
                                    currentBlock = "spriteanimations";
                                    // The sequence is built only at the end tag, with the frames
                                    // gathered since the matching start tag, converted into an
                                    // array.
                                    sequences.Add(new SpriteAnimationSequence(currentLength, currentLoop, currentFrames.ToArray()));
                                }
                                break;
                        }
                        break;

                }
            }
            // Can be empty, but is never null.
            return sequences.ToArray();
        }

        /// <summary>
        /// Loads the collisionfile into memory if it is present.
        /// </summary>
        /// <param name="gfxFile">the collisiondata texture to use.</param>
        /// <returns>the collision data structure.</returns>
        private static LevelFunctions.TileType[,] LoadCollisionData(Texture2D gfxFile)
        {
            // A null texture yields a null grid, which LoadLevel then passes on as its collision
            // data.
            if (gfxFile == null)
                return null;

            // One tile per pixel, indexed [row, column], that is [y, x]. A 64-wide, 32-high image
            // gives a grid of [32, 64].
            LevelFunctions.TileType[,] collisionData = new LevelFunctions.TileType[gfxFile.Height, gfxFile.Width];

            // GetData fills the array in row-major order, so the array length must equal width
            // times height.
            Color[] colorData = new Color[(gfxFile.Width * gfxFile.Height)];
            gfxFile.GetData<Color>(colorData);

            // Walks rows from the top and, within each row, columns from the left, matching the
            // order GetData used.
            for (int height = 0; height < gfxFile.Height; height++)
            {
                for (int width = 0; width < gfxFile.Width; width++)
                {
                    // The flat index of pixel (x, y) is y times width plus x. In a 64-wide image,
                    // pixel (3, 2) sits at 2 × 64 + 3 = 131.
                    Color colorAt = colorData[(height * gfxFile.Width) + width];

                    // Only the red, green and blue channels are compared; alpha is never looked
                    // at, and each test needs an exact match.
                    if (colorAt.R == 0 && colorAt.G == 0 && colorAt.B == 0)
                    {
                        collisionData[height, width] = LevelFunctions.TileType.Rectangle;
                        continue;
                    }
                    // This colour and the next differ only by a blue value of 0 or 1, so the two
                    // slope types are told apart by a single unit of blue.
                    if (colorAt.R == 128 && colorAt.G == 128 && colorAt.B == 0)
                    {
                        collisionData[height, width] = LevelFunctions.TileType.Slope0to32;
                        continue;
                    }
                    if (colorAt.R == 128 && colorAt.G == 128 && colorAt.B == 1)
                    {
                        collisionData[height, width] = LevelFunctions.TileType.Slope32to0;
                        continue;
                    }
                    // Full red with half green selects Above.
                    if (colorAt.R == 255 && colorAt.G == 128 && colorAt.B == 0)
                    {
                        collisionData[height, width] = LevelFunctions.TileType.Above;
                        continue;
                    }

                    // Any colour not matched above, white included, becomes Empty.
                    collisionData[height, width] = LevelFunctions.TileType.Empty;
                }
            }
            // The grid has the image's size exactly; no border or padding is added.
            return collisionData;
        }

        /// <summary>
        /// Loads a level file and returns a level
        /// </summary>
        /// <param name="gfxDevice">graphics device we are using</param>
        /// <param name="serviceProvider">service provider we need for the content manager</param>
        /// <param name="fileName">xml file to read level data from</param>
        /// <param name="playerList">list of players so we can set the level spawn</param>
        public static Level LoadLevel(GraphicsDevice gfxDevice, IServiceProvider serviceProvider, string fileName, Player[] playerList, AudioEngine audioEngine)
        {
            // Holds one of "", "resources", "layer", "layer.animation", "players", "spawnlist" or
            // "camera". Each child element checks it, so an element in the wrong block is ignored.
            string currentBlock = "";
            // Set at </level>. The loop condition calls Read before testing the flag, so one more
            // node is read, and nothing after it is parsed.
            bool endLevel = false;
            // A new ContentManager rooted at "Content" loads this level's textures and is handed
            // to the Level at the end.
            ContentManager cmanager = new ContentManager(serviceProvider);
            cmanager.RootDirectory = "Content";

            // Stays null unless the level element names a collision asset.
            LevelFunctions.TileType[,] collisionData = null;
            // Defaults to (0, 0) for any axis the level element omits.
            Vector2 cameraPos = Vector2.Zero;

            // Every loaded resource is stored here under the name from its name attribute. Layers
            // and spawns look up entries by that name, so an entry must be loaded before it is
            // referenced.
            List<GameResource> resourceList = new List<GameResource>();

            /* Spawn types include enemies and spawn triggers */
            List<SpriteSpawn> spawnList = new List<SpriteSpawn>();
            // Camera actions are kept in file order, and that order is the order passed to the
            // Level.
            List<CameraElement> cameraActionList = new List<CameraElement>();

            /* layer stuff we'll need to contruct */
            Vector2 scrollSpeed = Vector2.Zero;
            // maxLayer rises to the highest priority seen on any layer, player spawn or sprite
            // spawn, and the Level receives maxLayer + 5. For example, priorities 1, 4 and 2 give
            // 9.
            int layerPriority = 0, maxLayer = 0;
            /* Frames for a level might be looping animated textures */
            SpriteAnimationSequence layerAnimation = new SpriteAnimationSequence(0, 0, null);
            // Total length of the animation block being read inside the current layer.
            double gfxLength = 0;
            // Loop value of that animation, truncated to an integer.
            int gfxLoop = 0;
            // Frames of the layer's animation, filled only while the block is "layer.animation".
            List<SpriteAnimationFrame> gfxFrames = null;
            /* Temporarly store all the image information until we parse resources */
            List<LayerImage> layerImageList = null;
            /* The list of layers in this level */
            List<LevelLayer> layerList = new List<LevelLayer>();
            /* Layer blending and the layer's event trigger */
            bool layerBlend = false;
            // Event type number for the current layer, applied to every LevelLayer built from that
            // layer's images.
            int backgroundTrigger = 0;
            // First event property for the current layer, stored as a float.
            float backgroundTriggerProp1 = 0.0f;
            // Second event property for the current layer, stored as a float.
            float backgroundTriggerProp2 = 0.0f;
            // Each audio bank stays null unless the level element names it.
            SoundBank soundBank = null;
            WaveBank ambienceWaveBank = null;
            WaveBank musicWaveBank = null;
            // Only the track name is kept here; it is handed to the Level unchanged.
            string ambienceBGMTrackToLoad = null;
            string backgroundBGMTrackToLoad = null;
            /* Open the file for reading */
            using Stream fileStream = typeof(FileReader).Assembly.GetManifestResourceStream(fileName);
            using XmlReader reader = XmlReader.Create(fileStream);


            /* Begin reading the level file */
            while (reader.Read() && !endLevel)
            {
                // Start tags gather data, and end tags finish layers and animations or close
                // blocks.
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        // Lowercasing makes every element name below match without regard to case.
                        switch (reader.Name.ToLower())
                        {
                            /* Found the leveldata block, get the camera start position */
                            case "level":
                                // Attributes of the level element configure collision, the camera
                                // start and audio. The element does not open a block, so the other
                                // blocks may sit inside it or beside it.
                                if (reader.HasAttributes)
                                {
                                    string collisionFile;
                                    string camX, camY;
                                    //Level files for sound, just the filename not the full path
                                    string soundBankName;
                                    string ambienceBank;
                                    string ambienceBGMTrack;
                                    string musicBank;
                                    string bgmTrack;

                                    // Every attribute is optional; each null skips its setup step.
                                    collisionFile = reader.GetAttribute("collision");
                                    camX = reader.GetAttribute("camerax");
                                    camY = reader.GetAttribute("cameray");
                                    //Level files for sound, just the filename not the full path
                                    soundBankName = reader.GetAttribute("soundbank");
                                    ambienceBank = reader.GetAttribute("ambiencebank");
                                    ambienceBGMTrack = reader.GetAttribute("ambiencetrack");
                                    musicBank = reader.GetAttribute("musicbank");
                                    bgmTrack = reader.GetAttribute("bgmtrack");

                                    /* Get the collision file if there is one */
                                    if (collisionFile != null)
                                    {
                                        // This is a content asset name, loaded through the level's
                                        // ContentManager rather than as an embedded resource; a
                                        // missing asset makes Load throw.
                                        Texture2D collisionTexture = cmanager.Load<Texture2D>(collisionFile);
                                        if (collisionTexture != null)
                                            collisionData = LoadCollisionData(collisionTexture);
                                    }

                                    // Camera coordinates keep their fractions because they are
                                    // cast to float, not truncated.
                                    if (camX != null)
                                        cameraPos.X = (float)Convert.ToDouble(camX, CultureInfo.InvariantCulture);

                                    if (camY != null)
                                        cameraPos.Y = (float)Convert.ToDouble(camY, CultureInfo.InvariantCulture);

                                    //Level files for sound
                                    if(soundBankName != null)
                                        soundBank = new SoundBank(audioEngine, "Content\\Sound\\" + soundBankName + ".xsb");
                                    // The bank name is turned into a file path, so
                                    // soundbank="Forest" opens Content\Sound\Forest.xsb. Separate
                                    // .xsb and .xwb files are the XACT layout.
                                    if(ambienceBank != null)
                                        ambienceWaveBank = new WaveBank(audioEngine, "Content\\Sound\\" + ambienceBank + ".xwb");
                                    // The four-argument WaveBank constructor opens a streaming
                                    // wave bank, here with offset 0 and packet size 4, while the
                                    // ambience bank uses the in-memory form.
                                    if(musicBank != null)
                                        musicWaveBank = new WaveBank(audioEngine, "Content\\Sound\\" + musicBank + ".xwb", 0, 4);

                                    // Track names are stored whether or not their banks were
                                    // loaded.
                                    ambienceBGMTrackToLoad = ambienceBGMTrack;
                                    backgroundBGMTrackToLoad = bgmTrack;
                                }
                                break;

                            /* We've got the resources block */
                            case "resources":
                                // Opens the block that texture, spriteoffsets, spritesheet and
                                // spriteanimations elements need in order to be treated as
                                // resources.
                                currentBlock = "resources";
                                break;

                            /* We've got a texture resource */
                            case "texture":
                                // Requires both attributes and the resources block; anything else
                                // leaves the list unchanged.
                                if (reader.HasAttributes && "resources" == currentBlock)
                                {
                                    string texName, texPath;
                                    texName = reader.GetAttribute("name");
                                    texPath = reader.GetAttribute("path");

                                    /* Load the graphic from the level file */
                                    if (texName != null && texPath != null)
                                    {
                                        // The path here is a content asset name for the level's
                                        // ContentManager.
                                        Texture2D tex = cmanager.Load<Texture2D>(texPath);
                                        if (tex != null)
                                            resourceList.Add(new GameResource(ResourceType.Texture, texName, tex, null, null, null, null));
                                    }
                                }
                                break;

                            /* We've got a offsets resource */
                            case "spriteoffsets":
                                // Unlike the root elements of the separate files, this element
                                // only names another embedded resource through its path attribute.
                                if (reader.HasAttributes && "resources" == currentBlock)
                                {
                                    string offsetName, offsetPath;
                                    offsetName = reader.GetAttribute("name");
                                    offsetPath = reader.GetAttribute("path");

                                    /* Load the graphic from the level file */
                                    if (offsetName != null && offsetPath != null)
                                    {
                                        Rectangle[] rectList = null;
                                        Vector2[] offsetList = null;
                                        // Reads a second embedded XML document while this reader
                                        // stays open on the level file.
                                        LoadSpriteOffsets(offsetPath, out rectList, out offsetList);
                                        // LoadSpriteOffsets always assigns arrays, so an offsets
                                        // file with no entries still adds a resource with empty
                                        // arrays.
                                        if (rectList != null && offsetList != null)
                                        {
                                            resourceList.Add(new GameResource(ResourceType.Offsets, offsetName, null, rectList, offsetList, null, null));
                                        }
                                    }
                                }
                                break;

                            /* We've got a spritesheet resource */
                            case "spritesheet":
                                // The path names a sprite sheet definition file whose texture is
                                // loaded through the same ContentManager.
                                if (reader.HasAttributes && "resources" == currentBlock)
                                {
                                    string sheetName, sheetPath;
                                    sheetName = reader.GetAttribute("name");
                                    sheetPath = reader.GetAttribute("path");

                                    /* Load the file from the level file */
                                    if (sheetName != null && sheetPath != null)
                                    {
                                        // Yields no value when that file names no texture, and
                                        // then nothing is added.
                                        SpriteSheet? sheet = LoadSpriteSheet(cmanager, sheetPath);
                                        if (sheet.HasValue)
                                        {
                                            resourceList.Add(new GameResource(ResourceType.Spritesheet, sheetName, null, null, null, sheet, null));
                                        }
                                    }
                                }
                                break;

                            /* We've got a animation resource */
                            case "spriteanimations":
                                // The path names a sprite animation file, read in full into an
                                // array of sequences.
                                if (reader.HasAttributes && "resources" == currentBlock)
                                {
                                    string animsName, animsPath;
                                    animsName = reader.GetAttribute("name");
                                    animsPath = reader.GetAttribute("path");

                                    /* Load the file from the level file */
                                    if (animsName != null && animsPath != null)
                                    {
                                        // Can return an empty array, which is still added as a
                                        // resource.
                                        SpriteAnimationSequence[] animations = LoadSpriteAnimation(animsPath);
                                        if (animations != null)
                                        {
                                            resourceList.Add(new GameResource(ResourceType.Animations, animsName, null, null, null, null, animations));
                                        }
                                    }
                                }
                                break;

                            /* Found a layer, set up the variables we can for the level */
                            case "layer":
                                // A layer element opens the layer block from any block; its images
                                // and animation are held until </layer> builds the layers.
                                currentBlock = "layer";
                                // Each layer starts with its own image and frame lists and no
                                // animation.
                                gfxFrames = new List<SpriteAnimationFrame>();
                                layerImageList = new List<LayerImage>();
                                layerAnimation = new SpriteAnimationSequence(0, 0, null);
                                // These attributes describe the whole layer and are shared by
                                // every LevelLayer its images produce.
                                if (reader.HasAttributes)
                                {
                                    string sx, sy, prio, blend, eventtype, eventprop1, eventprop2;
                                    sx = reader.GetAttribute("scrollx");
                                    sy = reader.GetAttribute("scrolly");
                                    prio = reader.GetAttribute("priority");
                                    blend = reader.GetAttribute("blend");
                                    eventtype = reader.GetAttribute("eventtype");
                                    eventprop1 = reader.GetAttribute("eventprop1");
                                    eventprop2 = reader.GetAttribute("eventprop2");

                                    // Scroll speeds keep their fractions, so "0.5" gives half
                                    // speed on that axis.
                                    if (sx != null)
                                        scrollSpeed.X = (float)Convert.ToDouble(sx, CultureInfo.InvariantCulture);
                                    else
                                        scrollSpeed.X = 0;

                                    if (sy != null)
                                        scrollSpeed.Y = (float)Convert.ToDouble(sy, CultureInfo.InvariantCulture);
                                    else
                                        scrollSpeed.Y = 0;

                                    // The event type is parsed as a number and truncated, so "2.0"
                                    // and "2.9" both give 2.
                                    if (eventtype != null)
                                        backgroundTrigger = (int)Convert.ToDouble(eventtype, CultureInfo.InvariantCulture);
                                    else
                                        backgroundTrigger = 0;

                                    // Event properties are stored as floats without truncation.
                                    if (eventprop1 != null)
                                        backgroundTriggerProp1 = (float)Convert.ToDouble(eventprop1, CultureInfo.InvariantCulture);
                                    else
                                        backgroundTriggerProp1 = 0.0f;

                                    if (eventprop2 != null)
                                        backgroundTriggerProp2 = (float)Convert.ToDouble(eventprop2, CultureInfo.InvariantCulture);
                                    else
                                        backgroundTriggerProp2 = 0.0f;

                                    if (blend != null)
                                    {
                                        // Only 0 and 1 are recognised; any other number leaves
                                        // layerBlend at its value from the previous layer.
                                        switch ((int)Convert.ToDouble(blend, CultureInfo.InvariantCulture))
                                        {
                                            case 0:
                                                layerBlend = false;
                                                break;
                                            case 1:
                                                layerBlend = true;
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        layerBlend = false;
                                    }

                                    // Only an explicit priority can raise maxLayer; a missing one
                                    // sets this layer to 0.
                                    if (prio != null)
                                    {
                                        // Truncated toward zero, so "3.9" gives priority 3.
                                        layerPriority = (int)Convert.ToDouble(prio, CultureInfo.InvariantCulture);
                                        if (layerPriority > maxLayer)
                                            maxLayer = layerPriority;
                                    }
                                    else
                                    {
                                        layerPriority = 0;
                                    }
                                }
                                break;

                            /* Found a animation, change the parsing state to reading animation frames */
                            case "animation":
                                // In a level file, an animation element counts only directly
                                // inside a layer.
                                if (currentBlock == "layer")
                                {
                                    // Switches to frame-reading mode; image elements are ignored
                                    // until the animation closes.
                                    currentBlock = "layer.animation";
                                    // A fresh list, so frames never leak from an earlier
                                    // animation.
                                    gfxFrames = new List<SpriteAnimationFrame>();

                                    // Without attributes, length and loop keep the values from the
                                    // last animation that had them.
                                    if (reader.HasAttributes)
                                    {
                                        string gfxTotal, loopAmount;
                                        gfxTotal = reader.GetAttribute("total");
                                        loopAmount = reader.GetAttribute("loop");

                                        // The total stays a double.
                                        if (gfxTotal != null)
                                            gfxLength = Convert.ToDouble(gfxTotal, CultureInfo.InvariantCulture);
                                        else
                                            gfxLength = 0;

                                        // The loop value is truncated to an integer.
                                        if (loopAmount != null)
                                            gfxLoop = (int)Convert.ToDouble(loopAmount, CultureInfo.InvariantCulture);
                                        else
                                            gfxLoop = 0;
                                    }
                                }
                                break;

                            /* Found a frame block */
                            case "frame":
                                // Frames count only inside a layer's animation.
                                if(reader.HasAttributes && currentBlock == "layer.animation")
                                {
                                    string startTime, frameIndex;
                                    startTime = reader.GetAttribute("start");
                                    frameIndex = reader.GetAttribute("gfxindex");

                                    // Missing attributes give start time 0 and graphic index 0.
                                    double start = 0;
                                    int gfxIndex = 0;
                                    
                                    if (startTime != null)
                                        start = Convert.ToDouble(startTime, CultureInfo.InvariantCulture);
                                    if (frameIndex != null)
                                        gfxIndex = (int)Convert.ToDouble(frameIndex, CultureInfo.InvariantCulture);

                                    // Stored in file order; the sequence is built from this list
                                    // when </animation> is reached.
                                    gfxFrames.Add(new SpriteAnimationFrame(gfxIndex, start));
                                }
                                break;

                            /* Found a level layer image, read the variables */
                            case "image":
                                // Images are accepted directly inside a layer, not inside its
                                // animation.
                                if (reader.HasAttributes && currentBlock == "layer")
                                {
                                    // Every attribute except texture and offsets is optional.
                                    string texture, offsets, xRepeat, yRepeat, xOff, yOff, startX, startY, autoX, autoY;
                                    texture = reader.GetAttribute("texture");
                                    offsets = reader.GetAttribute("offsets");
                                    xRepeat = reader.GetAttribute("repeatx");
                                    yRepeat = reader.GetAttribute("repeaty");
                                    xOff = reader.GetAttribute("displacementx");
                                    yOff = reader.GetAttribute("displacementy");
                                    startX = reader.GetAttribute("startx");
                                    startY = reader.GetAttribute("starty");
                                    autoX = reader.GetAttribute("automovex");
                                    autoY = reader.GetAttribute("automovey");

                                    // texture and offsets are resource names rather than paths.
                                    // They are resolved only when the layer ends, so each image is
                                    // combined with the layer's final animation and attributes
                                    // whatever their order inside the layer.
                                    if (texture != null && offsets != null)
                                    {
                                        // Defaults used for any repeat or displacement attribute
                                        // that is missing.
                                        LevelLayer.LayerRepeat preferences = new LevelLayer.LayerRepeat(1, 1, 0, 0);
                                        Vector2 start = Vector2.Zero;
                                        Vector2 autoMove = Vector2.Zero;

                                        // Repeat counts and displacements are truncated to
                                        // integers.
                                        if (xRepeat != null)
                                            preferences.X = (int)Convert.ToDouble(xRepeat, CultureInfo.InvariantCulture);

                                       if (yRepeat != null)
                                            preferences.Y = (int)Convert.ToDouble(yRepeat, CultureInfo.InvariantCulture);

                                        if (xOff != null)
                                            preferences.distX = (int)Convert.ToDouble(xOff, CultureInfo.InvariantCulture);

                                        if (yOff != null)
                                            preferences.distY = (int)Convert.ToDouble(yOff, CultureInfo.InvariantCulture);

                                        // Start position and automatic movement keep their
                                        // fractions as floats.
                                        if (startX != null)
                                            start.X = (float)Convert.ToDouble(startX, CultureInfo.InvariantCulture);

                                        if (startY != null)
                                            start.Y = (float)Convert.ToDouble(startY, CultureInfo.InvariantCulture);

                                        if (autoX != null)
                                            autoMove.X = (float)Convert.ToDouble(autoX, CultureInfo.InvariantCulture);

                                        if (autoY != null)
                                            autoMove.Y = (float)Convert.ToDouble(autoY, CultureInfo.InvariantCulture);

                                        // Only names and numbers are stored; lookup against
                                        // resourceList happens at </layer>.
                                        layerImageList.Add(new LayerImage(texture, offsets, preferences, start, autoMove));
                                    }
                                }
                                break;

                            /* We have the players block, read the starting player positions */
                            case "players":
                                // Opens the block in which playerspawn elements are read.
                                currentBlock = "players";
                                break;

                            /* We've got a player spawn, set the player's position if they are in the player handler */
                            case "playerspawn":
                                // Each accepted spawn positions a player that already exists
                                // rather than creating one.
                                if (reader.HasAttributes && currentBlock == "players")
                                {
                                    string x, y, index, priority;
                                    x = reader.GetAttribute("x");
                                    y = reader.GetAttribute("y");
                                    index = reader.GetAttribute("index");
                                    priority = reader.GetAttribute("priority");

                                    Vector2 pos = Vector2.Zero;
                                    // Missing attributes give position (0, 0), player index 0 and
                                    // priority 0.
                                    int pindex = 0, prio = 0;

                                    if (x != null)
                                        pos.X = (float)Convert.ToDouble(x, CultureInfo.InvariantCulture);
                                    if (y != null)
                                        pos.Y = (float)Convert.ToDouble(y, CultureInfo.InvariantCulture);
                                    if(index != null)
                                        pindex = (int)Convert.ToDouble(index, CultureInfo.InvariantCulture);
                                    // The priority also raises maxLayer, so sprites at a player's
                                    // priority still lie within the Level's layer count.
                                    if (priority != null)
                                    {
                                        if(priority != null)
                                        {
                                            prio = (int)Convert.ToDouble(priority, CultureInfo.InvariantCulture);
                                            if (prio > maxLayer)
                                                maxLayer = prio;
                                        }
                                    }
                                    
                                    // A one-dimensional array's GetLength(0) is its length. With
                                    // two players, index 2 is skipped without notice.
                                    if (playerList.GetLength(0) > pindex)
                                    {
                                        // The parsed priority is passed to the player together
                                        // with the position.
                                        playerList[pindex].SetPos(pos.X, pos.Y, prio);
                                    }
                                }
                                break;

                            /* We've got a spawn list, time to read the enemy spawn list */
                            case "spawnlist":
                                // Opens the block in which spawn elements are read.
                                currentBlock = "spawnlist";
                                break;

                            /* We've got a spawn! */
                            case "spawn":
                                // A spawn needs a type and resolvable graphics and animations;
                                // failing any of these drops it without notice.
                                if (reader.HasAttributes && currentBlock == "spawnlist")
                                {
                                    /* We need a spawn type at least */
                                    string spawnType, graphicKey, offsetKey, sheetKey, animKey;
                                    // texture, offsets, spritesheet and animations are resource
                                    // names looked up in resourceList, not file paths.
                                    spawnType = reader.GetAttribute("type");
                                    graphicKey = reader.GetAttribute("texture");
                                    offsetKey = reader.GetAttribute("offsets");
                                    sheetKey = reader.GetAttribute("spritesheet");
                                    animKey = reader.GetAttribute("animations");

                                    if (spawnType != null)
                                    {
                                        // Graphics can come from a texture and offsets pair or
                                        // from a sprite sheet resource.
                                        if ((graphicKey != null && offsetKey != null) ||
                                            sheetKey != null)
                                        {
                                            /* Resources needed to construct a sprite spawn */
                                            Texture2D spawnTexture = null;
                                            Rectangle[] spawnRect = null;
                                            Vector2[] spawnOffset = null;

                                            SpriteSheet? spawnSpriteSheet = null;

                                            // When both forms are given, the texture and offsets
                                            // pair is used and the sprite sheet attribute is
                                            // ignored.
                                            if (graphicKey != null && offsetKey != null)
                                            {
                                                spawnTexture = GameResource.FindTexture(resourceList, graphicKey);
                                                GameResource.FindOffsets(resourceList, offsetKey, out spawnRect, out spawnOffset);
                                            }
                                            else
                                            {
                                                spawnSpriteSheet = GameResource.FindSpriteSheet(resourceList, sheetKey);
                                            }
                                            
                                            // Animations are looked up for both graphics forms.
                                            SpriteAnimationSequence[] spawnAnimations = GameResource.FindAnimations(resourceList, animKey);

                                            // && binds tighter than ||, so this accepts either a
                                            // complete texture, rectangle and offset set or a
                                            // found sprite sheet.
                                            if(spawnTexture != null && spawnRect != null && spawnOffset != null || spawnSpriteSheet.HasValue)
                                            {
                                                // A spawn whose animations cannot be found is
                                                // dropped, even when its graphics were found.
                                                if (spawnAnimations != null)
                                                {
                                                    /* Data needed for actually creating the spawn */
                                                    string type = spawnType.ToLower();
                                                    // All of these attributes are optional.
                                                    string sHealth, sx, sy, sSpeedx, sSpeedy, priority, blend, animstate, eventTrigger;

                                                    // Health defaults to 1 when no health attribute is
                                                    // given; several types below replace it.
                                                    float health = 1; /* default for enemies */
                                                    Vector2 position = Vector2.Zero;
                                                    Vector2 speed = Vector2.Zero;
                                                    int priorityLevel = 0;
                                                    bool blended = false;
                                                    int spawnState = 0;
                                                    // Read from the activation attribute and kept as a
                                                    // double.
                                                    double spawnEventTrigger = 0;

                                                    /* We have the start of a spawn here, read in extra variables if we can */
                                                    sHealth = reader.GetAttribute("health");
                                                    sx = reader.GetAttribute("posx");
                                                    sy = reader.GetAttribute("posy");
                                                    sSpeedx = reader.GetAttribute("speedx");
                                                    sSpeedy = reader.GetAttribute("speedy");
                                                    priority = reader.GetAttribute("priority");
                                                    blend = reader.GetAttribute("blend");
                                                    animstate = reader.GetAttribute("animstate");

                                                    eventTrigger = reader.GetAttribute("activation");

                                                    // A health attribute only counts for types that do
                                                    // not take their value from LuaDebug.
                                                    if (sHealth != null)
                                                        health = (float)Convert.ToDouble(sHealth, CultureInfo.InvariantCulture);

                                                    // Positions and speeds keep their fractions as
                                                    // floats.
                                                    if (sx != null)
                                                        position.X = (float)Convert.ToDouble(sx, CultureInfo.InvariantCulture);

                                                    if (sy != null)
                                                        position.Y = (float)Convert.ToDouble(sy, CultureInfo.InvariantCulture);

                                                    if (sSpeedx != null)
                                                        speed.X = (float)Convert.ToDouble(sSpeedx, CultureInfo.InvariantCulture);

                                                    if (sSpeedy != null)
                                                        speed.Y = (float)Convert.ToDouble(sSpeedy, CultureInfo.InvariantCulture);

                                                    // As with layers and players, a spawn's priority can
                                                    // raise maxLayer.
                                                    if(priority != null)
                                                    {
                                                        if (priority != null)
                                                            priorityLevel = (int)Convert.ToDouble(priority, CultureInfo.InvariantCulture);

                                                            if (priorityLevel > maxLayer)
                                                                maxLayer = priorityLevel;
                                                    }

                                                    // Only 0 and 1 change the flag; any other number
                                                    // leaves it false.
                                                    if(blend != null)
                                                    {
                                                        switch ((int)Convert.ToDouble(blend, CultureInfo.InvariantCulture))
                                                        {
                                                            case 0:
                                                                blended = false;
                                                                break;
                                                            case 1:
                                                                blended = true;
                                                                break;
                                                        }
                                                    }

                                                    // The animation state is truncated to an integer.
                                                    if (animstate != null)
                                                    {
                                                        spawnState = (int)Convert.ToDouble(animstate, CultureInfo.InvariantCulture);
                                                    }

                                                    // The activation value stays a double.
                                                    if (eventTrigger != null)
                                                        spawnEventTrigger = Convert.ToDouble(eventTrigger, CultureInfo.InvariantCulture);

                                                    /* Make sse sprite sheet to create */
                                                    SpriteSheet sSheet = (!spawnSpriteSheet.HasValue) ?
                                                        (new SpriteSheet(spawnTexture, spawnRect, spawnOffset)) :
                                                        (spawnSpriteSheet.Value);

                                                    /* Make the sprite spawn based on what type of sprite spawn is asked for */

                                                    switch (type)
                                                    {
                                                        // The four enemy agent types take their health from
                                                        // LuaDebug fields, replacing any health attribute. A
                                                        // type string that matches no case adds no spawn.
                                                        case "baseagent":
                                                            health = LuaDebug.enemyHealth;
                                                            spawnList.Add(new SpriteSpawn(SpriteType.BaseAgent, position, health,
                                                                speed, sSheet, spawnAnimations, priorityLevel, false, 0, 0));
                                                            break;
                                                        case "standingagent":
                                                            health = LuaDebug.standingEnemyHealth;
                                                            spawnList.Add(new SpriteSpawn(SpriteType.StandingAgent, position, health,
                                                               speed, sSheet, spawnAnimations, priorityLevel, false, 0, 0));
                                                            break;
                                                        case "runningagent":
                                                            health = LuaDebug.runningEnemyHealth;
                                                            spawnList.Add(new SpriteSpawn(SpriteType.RunningAgent, position, health,
                                                                speed, sSheet, spawnAnimations, priorityLevel, false, 0, 0));
                                                            break;
                                                        case "basejetpack":
                                                            health = LuaDebug.jetpackEnemyHealth;
                                                            spawnList.Add(new SpriteSpawn(SpriteType.BaseJetpack, position, health,
                                                                speed, sSheet, spawnAnimations, priorityLevel, false, 0, 0));
                                                            break;
                                                        // An enemy spawner keeps the parsed or default
                                                        // health and is given no sheet or animations,
                                                        // although both had to be found for the spawn to
                                                        // reach this point.
                                                        case "enemyspawner":
                                                            spawnList.Add(new SpriteSpawn(SpriteType.EnemySpawner, position, health,
                                                                speed, null, null, priorityLevel, false, 0, 0));
                                                            break;
                                                        // The only type that passes blend, animation state
                                                        // and activation; its health is always 0.
                                                        case "effectsprite":
                                                            spawnList.Add(new SpriteSpawn(SpriteType.EffectSprite, position, 0,
                                                                speed, sSheet, spawnAnimations, priorityLevel, blended, spawnState, spawnEventTrigger));
                                                            break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                break;

                            /* We've got a camera block, we'll need to load camera action blocks now */
                            case "camera":
                                // Opens the block in which cammove elements are read.
                                currentBlock = "camera";
                                break;

                            /* We've got camera actions to read in */
                            case "cammove":
                                if(reader.HasAttributes && currentBlock == "camera")
                                {
                                    // The action names are lowercased, so matching them ignores
                                    // case; an unknown action adds nothing.
                                    string action = reader.GetAttribute("action");
                                    if (action != null)
                                    {
                                        /* Read the camera action */
                                        switch (action.ToLower())
                                        {
                                            // The braces give each case its own scope so sx, sy
                                            // and dur do not clash with other sections.
                                            case "scrollcamera":
                                                {
                                                    string sx = reader.GetAttribute("scrollx");
                                                    string sy = reader.GetAttribute("scrolly");
                                                    string dur = reader.GetAttribute("duration");

                                                    // Missing attributes give no scroll and a duration
                                                    // of 0.
                                                    Vector2 cameraScroll = Vector2.Zero;
                                                    int duration = 0;

                                                    if(sx != null)
                                                        cameraScroll.X = (float)Convert.ToDouble(sx, CultureInfo.InvariantCulture);
                                                    if (sy != null)
                                                        cameraScroll.Y = (float)Convert.ToDouble(sy, CultureInfo.InvariantCulture);
                                                    // Duration is truncated to an integer, so "90.5"
                                                    // gives 90.
                                                    if (dur != null)
                                                        duration = (int)Convert.ToDouble(dur, CultureInfo.InvariantCulture);

                                                    /* Make this into a camera event */
                                                    cameraActionList.Add(new CameraElement(
                                                        LevelFunctions.CameraAction.ScrollCamera,
                                                        0, cameraScroll, duration, null
                                                    ));
                                                    break;
                                                }

                                            // Waits for a time given in the wait attribute, kept
                                            // as a double.
                                            case "waitelapsed":
                                                {
                                                    string time = reader.GetAttribute("wait");
                                                    
                                                    double waitLength = 0;

                                                    // A missing wait attribute gives a wait of 0.
                                                    if (time != null)
                                                        waitLength =  Convert.ToDouble(time, CultureInfo.InvariantCulture);
                                                    
                                                    cameraActionList.Add(new CameraElement(
                                                        LevelFunctions.CameraAction.WaitElapsed,
                                                        waitLength, Vector2.Zero, 0, null
                                                    ));
                                                    break;
                                                }

                                            // Carries no parameters; only the action type is
                                            // stored.
                                            case "waitplayer":
                                                cameraActionList.Add(new CameraElement(
                                                        LevelFunctions.CameraAction.WaitPlayer,
                                                        0, Vector2.Zero, 0, null
                                                    ));
                                                break;

                                            // Also has no parameters.
                                            case "waitclear":
                                                cameraActionList.Add(new CameraElement(
                                                        LevelFunctions.CameraAction.WaitClear,
                                                        0, Vector2.Zero, 0, null
                                                    ));
                                                break;

                                            // Carries no track name.
                                            case "stopmusic":
                                                cameraActionList.Add(new CameraElement(
                                                        LevelFunctions.CameraAction.StopMusic,
                                                        0, Vector2.Zero, 0, null
                                                    ));
                                             break;

                                            // The track name is passed unchanged and may be null
                                            // when the attribute is missing.
                                            case "playmusic":
                                                {
                                                       /* Needs to get a BGM track */
                                                       string trackName = reader.GetAttribute("track");
                                                       cameraActionList.Add(new CameraElement(
                                                           LevelFunctions.CameraAction.PlayMusic,
                                                           0, Vector2.Zero, 0, trackName
                                                       ));
                                                }
                                                break;

                                            // Reads a track attribute as the other ambience and
                                            // music actions do.
                                            case "stopambience":
                                                {
                                                          /* Needs to get a BGM track */
                                                          string trackName = reader.GetAttribute("track");
                                                          cameraActionList.Add(new CameraElement(
                                                              LevelFunctions.CameraAction.StopAmbience,
                                                              0, Vector2.Zero, 0, trackName
                                                          ));
                                                }
                                                break;

                                            // The track name is stored in the element for the
                                            // Level to use.
                                            case "playambience":
                                                {
                                                          /* Needs to get a BGM track */
                                                          string trackName = reader.GetAttribute("track");
                                                          cameraActionList.Add(new CameraElement(
                                                              LevelFunctions.CameraAction.PlayAmbience,
                                                              0, Vector2.Zero, 0, trackName
                                                          ));
                                                }
                                                break;
                                        }
                                    }
                                }
                                break;
                        }
                        break;

                    /* We've found an end element */
                    case XmlNodeType.EndElement:
                        // End tags close blocks, finish layer animations and build layers.
                        switch (reader.Name.ToLower())
                        {
                            /* End of leveldata block */
                            case "level":
                                // Stops parsing; anything after </level> is ignored.
                                endLevel = true;
                                break;

                            /* End of the resources block */
                            case "resources":
                                // Resource elements after this point are ignored.
                                currentBlock = "";
                                break;

                            /* End of the layer block, we've got all the variables we need to make the level layer */
                            case "layer":
                                // Each stored image becomes its own LevelLayer, sharing the
                                // layer's animation, scroll speed, priority, blend and event
                                // values. A layer with three images gives three LevelLayers, and
                                // an image whose texture or offsets name is not found is skipped.
                                currentBlock = "";

                                /* Make sure we've got everything we need to make the level layer */
                                for (int i = 0; i < layerImageList.Count; i++)
                                {
                                    // Resolved against the resources loaded so far, using the
                                    // names stored when the image element was read.
                                    Texture2D gfxTex = GameResource.FindTexture(resourceList, layerImageList[i].layerTexture);
                                    Rectangle[] gfxOffsets;
                                    Vector2[] gfxQuadOffset;

                                    // The offsets resource supplies both the rectangles and the
                                    // draw offsets for the sheet built below.
                                    GameResource.FindOffsets(resourceList, layerImageList[i].layerOffsets, out gfxOffsets, out gfxQuadOffset);

                                    /* Make the level layer object! */
                                    if (gfxTex != null && gfxOffsets != null && gfxQuadOffset != null)
                                        layerList.Add(new LevelLayer(new SpriteSheet(gfxTex, gfxOffsets, gfxQuadOffset),
                                            layerAnimation, layerImageList[i].layerRepeat, layerImageList[i].layerStart, 
                                            scrollSpeed, layerPriority, 1.0, layerBlend, layerImageList[i].layerAutoMove,
                                            backgroundTrigger, backgroundTriggerProp1, backgroundTriggerProp2));
                                }
                                break;

                            /* End of the animation block we we're parsing */
                            case "animation":
                                // Only a layer's animation is closed here; a stray animation end
                                // tag changes nothing.
                                if (currentBlock != "layer.animation") break;
                                currentBlock = "layer";
                                // The frames are copied into an array, and this sequence replaces
                                // the empty one set when the layer opened.
                                layerAnimation = new SpriteAnimationSequence(gfxLength, gfxLoop, gfxFrames.ToArray());
                                break;

                            /* End of players block */
                            case "players":
                                // playerspawn elements after this point are ignored.
                                currentBlock = "";
                                break;

                            /* End of spawnlist block */
                            case "spawnlist":
                                // spawn elements after this point are ignored.
                                currentBlock = "";
                                break;

                            /* End of camera actions */
                            case "camera":
                                // cammove elements after this point are ignored. Blocks left open,
                                // or data missing from the file, still produce a Level from
                                // whatever was gathered.
                                currentBlock = "";
                                break;
                        }
                        break;
                }
            }

            /* Update the audio */
            audioEngine.Update();

            /* Make the level! */
            /* If we ran out of file and didn't find all we needed, we'll fill it in with blank crap */
            return new Level(gfxDevice, cmanager, playerList, Color.Black,
                layerList.ToArray(), cameraPos, collisionData, spawnList, cameraActionList.ToArray(), soundBank, 
                ambienceWaveBank, musicWaveBank, ambienceBGMTrackToLoad, backgroundBGMTrackToLoad, maxLayer + 5);
        }
    }
}
