using System;
using System.Collections.Generic;



namespace App.Pictures
{
   /// <summary>
   /// This, and its supporting functions, let you do various operations on a set of 2D pictures,
   /// including moving, rotating, fading, and resizing a picture or set of pictures. Each picture-set
   /// holds one or more stages, and the stages of a set are shown one after another.
   /// This class is also able to save/load a set of stage data to/from a file.
   /// 
   /// Typical call order: SetDrawArea(), AddTexture(), AddSet(), AddStage(), CreateGraphics(),
   /// then UpdateAnimation() and DrawAll() for each frame.
   /// 
   /// To use loading/saving of picture-sets:
   /// Call LoadFromFile() to load a picture-set from file. Call SaveToFile() to save a picture-set to file.
   /// </summary>
   public class PictureSheet
   {
      private Common.GameContext context;
      private string basePath;
      private bool graphicsCreated;
      private Engine.Dimension drawArea;
      private List<TextureSource> textures = new List<TextureSource>();
      private List<PictureSet> sets = new List<PictureSet>();

      private const sbyte SetCheckValue = 101;                 // Check value for a valid picture-set.
      private const sbyte StageCheckValue = 102;               // Check value for a valid picture-stage.

      /// <summary>
      /// This is called to get a full file-path/name for a texture. If this is not set, the path(s)/filename(s)
      /// are used as-is from their set values, but if this is set, the set path and the filename are passed to
      /// this function and it must return either a full file-path/name or null (means it won't load
      /// the texture).
      /// </summary>
      /// <param name="strPath"> This is the texture's set path. </param>
      /// <param name="strFileName"> This is the texture's set filename. </param>
      /// <returns> Return the full or partial path and filename for the passed texture if all is
      /// okay, or null if the texture can't be loaded. </returns>
      public delegate string FileLocator(string strPath, string strFileName);
      private static FileLocator fileLocator;


      /// <summary>
      /// Default constructor for an object of the class.
      /// </summary>
      /// <param name="scrInfo"> This receives the game context. </param>
      public PictureSheet(Common.GameContext scrInfo)
      {
         context = scrInfo;

         // Clear things.
         Reset();
      }


      /// <summary>
      /// Set the function to use for getting the full file-path/name for a texture.
      /// </summary>
      /// <param name="get_functor"> The function that will be called to get the path/filename. </param>
      public static void SetFileLocator(FileLocator get_functor)
      {
         fileLocator = get_functor;
      }


      /// <summary>
      /// This clears everything set and resets the draw area to its default size.
      /// </summary>
      public void Reset()
      {
         ClearAll();
         graphicsCreated = false;
         Engine.Dimension dim = new Engine.Dimension(0.0f, 0.0f, 640.0f, 480.0f);
         SetDrawArea(in dim);
      }


      /// <summary>
      /// Get the current drawing area.
      /// </summary>
      /// <returns> This returns a Dimension object with the draw area's size. </returns>
      public Engine.Dimension GetDrawArea()
      {
         return drawArea;
      }


      /// <summary>
      /// This checks the graphics-created flag.
      /// </summary>
      /// <returns> This returns true if the graphics have been created, and false otherwise. </returns>
      public bool IsGraphicsCreated()
      {
         return graphicsCreated;
      }


      /// <summary>
      /// This checks the passed picture-set to see if it looks okay.
      /// </summary>
      /// <param name="set"> This is the picture-set to check. </param>
      /// <param name="only_title"> If this is true, the set may have no stages. </param>
      /// <returns> This returns true if the picture-set is okay, otherwise it returns false. </returns>
      public bool ValidateSet(PictureSet set, bool only_title = false)
      {
         // Set must exist, and check value must be set correctly.
         if(set == null)
         {
            Common.Log.DBG_Null(null); // This is a fatal internal error.
            return false;
         }
         if(set.Marker != SetCheckValue)
         {
            Common.Log.DBG_Error("Check value is " + set.Marker.ToString() + ".");
            return false;
         }

         if(only_title == false)
         {
            // There must be at least one stage.
            if(set.Stages.Count < 1)
            {
               Common.Log.DBG_Error("No stages [" + set.Stages.Count.ToString() + "].");
               return false;
            }
         }

         // Good ValidateSet() call.
         return true;
      }


      /// <summary>
      /// This adds a new blank stage to the passed picture-set.
      /// </summary>
      /// <param name="set"> This is the picture-set to add the stage to. </param>
      /// <returns> This returns true if the stage was added, otherwise it returns false. </returns>
      public bool AddStage(PictureSet set)
      {
         // Set must be okay.
         if(ValidateSet(set, true) == false)
         {
            return false;
         }

         // Create a new blank picture stage with no texture.
         Stage st = new Stage { CheckValue = StageCheckValue, TexNum2 = -1 };
         set.Stages.Add(st);

         // Good AddStage() call.
         return true;
      }


      /// <summary>
      /// This checks the set and stage to see if they look okay.
      /// </summary>
      /// <param name="set"> This is the set to check. </param>
      /// <param name="stage"> This is the stage to check. </param>
      /// <returns> This returns true if the passed objects look okay, otherwise it returns false. </returns>
      public bool ValidateStage(PictureSet set, Stage stage)
      {
         // Set must be okay.
         if(ValidateSet(set, false) == false)
         {
            return false;
         }

         // Stage must exist, and check value must be set correctly.
         if(stage == null)
         {
            Common.Log.DBG_Null(null); // This is a fatal internal error.
            return false;
         }
         if(stage.CheckValue != StageCheckValue)
         {
            Common.Log.DBG_Error("Check value is " + stage.CheckValue.ToString() + ".");
            return false;
         }

         // Good ValidateStage() call.
         return true;
      }


      #region Set, stage and texture functions
      /// <summary>
      /// This clears the stages of the set with the passed number.
      /// </summary>
      /// <param name="setNum"> This is the set to clear. </param>
      public void ClearSetStagesAt(int setNum)
      {
         // Check setNum.
         if(setNum < 0 || setNum >= sets.Count)
         {
            Common.Log.DBG_Error("Bad setNum " + setNum.ToString() + ".");
            return;
         }
         if(ValidateSet(sets[setNum], false) == false)
         {
            return;
         }

         // Destroy the array.
         sets[setNum].Stages.Clear();
      }


      /// <summary>
      /// This clears the stages of the passed set.
      /// </summary>
      /// <param name="stage_set"> This is the set that has the stages. </param>
      public void ClearSetStages(PictureSet stage_set)
      {
         // Check stage_set.
         if(ValidateSet(stage_set, false) == false)
         {
            return;
         }

         // Destroy the array.
         stage_set.Stages.Clear();
      }


      /// <summary>
      /// This clears all textures and picture-sets.
      /// </summary>
      public void ClearAll()
      {
         // Free the pics.
         textures.Clear();

         // Free the stages.
         if(sets.Count > 0)
         {
            for(int loop = 0; loop < sets.Count; loop++)
            {
               // ClearSetStages skips sets that fail validation, so their stage lists are not
               // cleared here. The list clear below drops them anyway.
               ClearSetStages(sets[loop]);
            }
         }
         sets.Clear();
      }


      /// <summary>
      /// This sets the path used when loading and saving picture-sets.
      /// </summary>
      /// <param name="strPath"> This is the path to set. </param>
      public void SetBasePath(string strPath)
      {
         basePath = strPath;
      }


      /// <summary>
      /// This saves the draw area, textures and picture-sets to the <strPath>/<strFileName> file (<strFileName>
      /// must not be null, <strPath> can be). If the <bAddTTXExt> flag is true then we add ".ttx" to the filename.
      /// </summary>
      /// <param name="strPath"> This is the path to save to. </param>
      /// <param name="strFileName"> This is the filename to save the picture-set to. </param>
      /// <param name="bAddTTXExt"> If this is true, we add ".ttx" to the filename. </param>
      /// <returns> Return true or false for good or bad. </returns>
      public bool SaveToFile(string strPath, string strFileName, bool bAddTTXExt)
      {
         // Check the filename.
         if(strFileName == null || Common.StringUtil.IsEmpty(strFileName) == true)
         {
            Common.Log.DBG_Error("No filename");
            return false;
         }

         // Set the paths.
         if(strPath != null)
         {
            SetBasePath(strPath);
         }
         string strFullName;
         // The path and filename are joined with "/". Passing strPath also sets the base path used
         // later to find textures.
         if(strPath != null && strFileName != null)
         {
            strFullName = strPath + "/" + strFileName;
         }
         else
         {
            strFullName = strFileName;
         }
         if(bAddTTXExt == true)
         {
            strFullName += ".ttx";
         }

         // Create the class object.
         FileData data = new FileData();

         // Save the draw area.
         data.DrawArea = new float[] { drawArea.X, drawArea.Y, drawArea.W, drawArea.H };

         // Save the textures.
         data.Textures = new FileDataTexture[textures.Count];
         for(int loop = 0; loop < textures.Count; loop++)
         {
            TextureSource texture = textures[loop];
            data.Textures[loop] = new FileDataTexture
            {
               Number = loop,
               Path = texture.Folder,
               Filename = texture.FileName,
            };
         }

         // Save the picture-sets.
         data.Sets = new FilePictureSet[sets.Count];
         for(int set_loop = 0; set_loop < sets.Count; set_loop++)
         {
            PictureSet a_set = sets[set_loop];

            // Set the picture-set.
            data.Sets[set_loop] = new FilePictureSet
            {
               Name = a_set.Title,
            };

            // Create the stage array.
            data.Sets[set_loop].Stages = new FilePictureSetStage[a_set.Stages.Count];

            // Save the stages.
            for(int stage_loop = 0; stage_loop < a_set.Stages.Count; stage_loop++)
            {
               Stage stage = a_set.Stages[stage_loop];

               // Save the stage.
               data.Sets[set_loop].Stages[stage_loop] = new FilePictureSetStage
               {
                  Number = stage_loop,
                  TexNum = stage.TexNum2,
                  Locks = new sbyte[] { Common.BoolText.ToSByte(stage.LockArea), Common.BoolText.ToSByte(stage.LockRotation), Common.BoolText.ToSByte(stage.LockAlpha), Common.BoolText.ToSByte(stage.LockTexCoords) },
                  MainArea = AngleToFloat(in stage.Transition.StartArea),
                  TransType = (sbyte)stage.Transition.Type,
                  TransSpeeds = new float[] { stage.Transition.Speed, stage.Transition.SpeedScale },
                  TransEndArea = AngleToFloat(in stage.Transition.EndArea),
                  TransRandomArea = AngleToFloat(in stage.Transition.RandomArea),
                  RotFlags = new sbyte[] { Common.BoolText.ToSByte(stage.Rotation.Enabled), stage.Rotation.Mode },
                  RotValues = new float[] { stage.Rotation.StartAngle, stage.Rotation.EndAngle, stage.Rotation.Speed, stage.Rotation.SpeedScale },
                  Show = Common.BoolText.ToSByte(stage.Alpha.Show2),
                  AlphaLevel = stage.Alpha.Level,
                  AlphaBlendType = stage.Alpha.BlendType,
                  AlphaTimes = new float[] { stage.Alpha.FadeIn, stage.Alpha.Hold, stage.Alpha.FadeOut, stage.Alpha.Rest },
                  AlphaThrobOn = Common.BoolText.ToSByte(stage.Alpha.ThrobOn),
                  AlphaThrobMinLevel = stage.Alpha.ThrobMinLevel,
                  AlphaThrobSpeed = stage.Alpha.ThrobSpeed,
                  AlphaThrobMult = stage.Alpha.ThrobMult,
                  TCDefault = Common.BoolText.ToSByte(stage.TexCoords.UseDefault),
                  TCTC = new float[] { stage.TexCoords.Coords.TU1, stage.TexCoords.Coords.TV1, stage.TexCoords.Coords.TU2, stage.TexCoords.Coords.TV2 },
                  TCTile = VectorToFloat(in stage.TexCoords.Tile),
                  TCMove = Common.BoolText.ToSByte(stage.TexCoords.Move),
                  TCSpeed = VectorToFloat(in stage.TexCoords.MoveSpeed),
               };
            }
         }

         // Write the file.
         if(Tutorials.FileStorage.WriteJson<FileData>(strFullName, data) == false)
         {
            return false;
         }

         // Good SaveToFile() call.
         return true;
      }


      /// <summary>
      /// This loads the draw area, textures and picture-sets from the <strPath>/<strFileName> file (<strFileName>
      /// must not be null, <strPath> can be). It clears the class before loading. If the <bAddTTXExt> flag is
      /// true then we add ".ttx" to the filename.
      /// </summary>
      /// <param name="strPath"> This is the path to load from. </param>
      /// <param name="strFileName"> This is the filename to load the picture-set from. </param>
      /// <param name="bAddTTXExt"> If this is true, we add ".ttx" to the filename. </param>
      /// <returns> Return true or false for good or bad. </returns>
      public bool LoadFromFile(string strPath, string strFileName, bool bAddTTXExt)
      {
         // Set the paths.
         DisposeGraphics();
         Reset();
         if(Common.StringUtil.IsEmpty(strFileName) == true)
         {
            Common.Log.DBG_Error("No filename");
            return false;
         }
         if(strPath != null)
         {
            SetBasePath(strPath);
         }
         string strFullName;
         if(strPath != null && strFileName != null)
         {
            strFullName = strPath + "/" + strFileName;
         }
         else
         {
            strFullName = strFileName;
         }
         if(bAddTTXExt == true)
         {
            strFullName += ".ttx";
         }

         // If the file doesn't exist then abort.
         if(Tutorials.FileStorage.FileExists(strFullName, true) == false)
         {
            ClearAll();
            return false;
         }

         // Always use a default draw area first.
         drawArea = new Engine.Dimension(0.0f, 0.0f, 640.0f, 480.0f);

         // Load the file into the data class object.
         FileData data = Tutorials.FileStorage.ReadJson<FileData>(strFullName, true);
         if(data == null)
         {
            ClearAll();
            return false;
         }

         // Extract the class object.
         try
         {
            // Load the draw area.
            drawArea = new Engine.Dimension(data.DrawArea[0], data.DrawArea[1], data.DrawArea[2], data.DrawArea[3]);
            TextureSource texture;
            PictureSet a_set;

            // Load the textures.
            if(data.Textures != null)
            {
               foreach(FileDataTexture json in data.Textures)
               {
                  texture = new TextureSource
                  {
                     Folder = json.Path,
                     FileName = json.Filename,
                  };
                  textures.Add(texture);
               }
            }

            // Load the picture-sets.
            if(data.Sets != null)
            {
               foreach(FilePictureSet json in data.Sets)
               {
                  // Set the picture-set.
                  a_set = new PictureSet
                  {
                     Title = json.Name,
                  };
                  // Unnamed sets are given a name from their position, for example "Set 2".
                  if(Common.StringUtil.IsEmpty(a_set.Title) == true)
                  {
                     a_set.Title = "Set " + sets.Count.ToString();
                  }

                  // Load the stages.
                  if(a_set.Stages != null)
                  {
                     // A new PictureSet always has a stage list, so this always runs. A set whose
                     // Stages array is null makes the foreach throw, which fails the whole load.
                     a_set.Stages = new List<Stage>();
                     foreach(FilePictureSetStage json_stage in json.Stages)
                     {
                        Stage stage = ConvertJsonToStage(json_stage);
                        if(stage != null)
                        {
                           a_set.Stages.Add(stage);
                        }
                     }
                  }

                  // Save the set, if it looks okay.
                  if(a_set.Stages != null && a_set.Stages.Count > 0)
                  {
                     // Set the check value and save the picture-set.
                     a_set.Marker = SetCheckValue;
                     sets.Add(a_set);
                  }
               }
            }

            // Load the layers.
            if(data.Layers != null)
            {
               foreach(FilePictureSetStage json_stage in data.Layers)
               {
                  // Set the picture-set.
                  a_set = new PictureSet();
                  a_set.Title = json_stage.Name;
                  if(Common.StringUtil.IsEmpty(a_set.Title) == true)
                  {
                     a_set.Title = "Layer " + sets.Count.ToString();
                  }

                  // Load the stage.
                  Stage stage = ConvertJsonToStage(json_stage);
                  if(stage != null)
                  {
                     // Save the stage, and save the set.
                     a_set.Stages.Add(stage);
                     a_set.Marker = SetCheckValue;
                     sets.Add(a_set);
                  }
               }
            }
         }
         catch(Exception e)
         {
            Common.Log.DBG_Exception(e, null);
            ClearAll();
            return false;
         }

         // Set some defaults.
         UpdateAnimation(1.0f);

         // Good LoadFromFile() call.
         return true;
      }


      /// <summary>
      /// This converts a file structure to a picture-stage structure, and returns the picture-stage.
      /// </summary>
      /// <param name="json_stage"> This is the JSON stage structure to convert. </param>
      /// <returns> This returns the converted picture-stage. </returns>
      private Stage ConvertJsonToStage(FilePictureSetStage json_stage)
      {
         // Save the stage.
         Stage stage = new Stage()
         {
            TexNum2 = json_stage.TexNum,
            LockArea = json_stage.Locks != null ? Common.SByteToBool.Convert(json_stage.Locks[0]) : false,
            LockRotation = json_stage.Locks != null ? Common.SByteToBool.Convert(json_stage.Locks[1]) : false,
            LockAlpha = json_stage.Locks != null ? Common.SByteToBool.Convert(json_stage.Locks[2]) : false,
            LockTexCoords = json_stage.Locks != null ? Common.SByteToBool.Convert(json_stage.Locks[3]) : false,
            Transition = new TransitionSettings()
            {
               StartArea = FloatToAngle(json_stage.MainArea),
               Type = (TransitionType)json_stage.TransType,
               Speed = json_stage.TransSpeeds[0],
               SpeedScale = json_stage.TransSpeeds[1],
               EndArea = FloatToAngle(json_stage.TransEndArea),
               RandomArea = FloatToAngle(json_stage.TransRandomArea),
            },
            Rotation = new RotationSettings()
            {
               Enabled = Common.SByteToBool.Convert(json_stage.RotFlags[0]),
               Mode = json_stage.RotFlags[1],
               StartAngle = json_stage.RotValues[0],
               EndAngle = json_stage.RotValues[1],
               Speed = json_stage.RotValues[2],
               SpeedScale = json_stage.RotValues[3],
            },
            Alpha = new AlphaSettings()
            {
               Show2 = Common.SByteToBool.Convert(json_stage.Show),
               Level = json_stage.AlphaLevel,
               BlendType = json_stage.AlphaBlendType,
               FadeIn = json_stage.AlphaTimes != null ? json_stage.AlphaTimes[0] : 0.0f,
               Hold = json_stage.AlphaTimes != null ? json_stage.AlphaTimes[1] : 0.0f,
               FadeOut = json_stage.AlphaTimes != null ? json_stage.AlphaTimes[2] : 0.0f,
               Rest = json_stage.AlphaTimes != null ? json_stage.AlphaTimes[3] : 0.0f,
               ThrobOn = Common.SByteToBool.Convert(json_stage.AlphaThrobOn),
               ThrobMinLevel = json_stage.AlphaThrobMinLevel,
               ThrobSpeed = json_stage.AlphaThrobSpeed,
               ThrobMult = json_stage.AlphaThrobMult,
            },
            TexCoords = new TexCoordSettings()
            {
               InitialCoords = new Engine.TexCoords(0.0f, 0.0f, 1.0f, 1.0f),
               UseDefault = Common.SByteToBool.Convert(json_stage.TCDefault),
               Coords = new Engine.TexCoords(json_stage.TCTC[0], json_stage.TCTC[1], json_stage.TCTC[2], json_stage.TCTC[3]),
               Tile = FloatToVector(json_stage.TCTile),
               Move = Common.SByteToBool.Convert(json_stage.TCMove),
               MoveSpeed = FloatToVector(json_stage.TCSpeed),
            },
            State = new StageState()
         };

         // Check the stage.
         if(stage.TexNum2 < -1 || stage.TexNum2 >= textures.Count)
         {
            stage.TexNum2 = -1;
         }
         // The state is built from the settings, so it must follow the settings assignment above.
         // The check value is set last to mark the stage as complete.
         InitStageState(stage);
         stage.CheckValue = StageCheckValue;

         // Return the picture-stage.
         return stage;
      }


      /// <summary>
      /// This converts a Dimension object to an float array that has 4 values.
      /// </summary>
      /// <param name="d"> This is the Dimension object to convert. </param>
      /// <returns> Return a float array with 4 values that has the contents of the Dimension object. </returns>
      private float[] AngleToFloat(in Engine.Dimension d)
      {
         return new float[] { d.X, d.Y, d.W, d.H };
      }


      /// <summary>
      /// This converts a Vector2 object to an float array that has 2 values.
      /// </summary>
      /// <param name="v"> This is the Vector2 object to convert. </param>
      /// <returns> Return a float array with 2 values that has the contents of the Vector2 object. </returns>
      private float[] VectorToFloat(in Microsoft.Xna.Framework.Vector2 v)
      {
         return new float[] { v.X, v.Y };
      }


      /// <summary>
      /// This converts a float array with 4 values to a Dimension object.
      /// </summary>
      /// <param name="h"> This is the float array with 4 values to convert. </param>
      /// <returns> Return a Dimension object with the values from the float array. </returns>
      private Engine.Dimension FloatToAngle(float[] h)
      {
         return new Engine.Dimension(h[0], h[1], h[2], h[3]);
      }


      /// <summary>
      /// This converts a float array with 2 values to a Vector2 object.
      /// </summary>
      /// <param name="h"> This is the float array with 2 values to convert. </param>
      /// <returns> Return a Vector2 object with the values from the float array. </returns>
      private Microsoft.Xna.Framework.Vector2 FloatToVector(float[] h)
      {
         return new Microsoft.Xna.Framework.Vector2(h[0], h[1]);
      }


      /// <summary>
      /// This adds a new picture-set with one stage.
      /// </summary>
      /// <param name="strTitle"> This is the title for the set. If it's null or empty, a default title is used. </param>
      /// <returns> This returns true if all is okay, and false otherwise. </returns>
      public bool AddSet(string strTitle)
      {
         PictureSet newSet = new PictureSet();
         if(strTitle != null && Common.StringUtil.HasText(strTitle) == true)
         {
            newSet.Title = strTitle;
         }
         else
         {
            newSet.Title = "Set " + sets.Count.ToString();
         }
         // The cursor's start time is taken from the current game time, so the first stage's
         // timing begins when the set is added.
         setScreen(newSet.Cursor);
         newSet.Marker = SetCheckValue;
         sets.Add(newSet);
         // The set's check value is set above, so InitLastStage accepts it and adds the first stage.
         return InitLastStage(sets[sets.Count - 1]);
      }


      /// <summary>
      /// This resets the drawing cursor of the set with the passed number.
      /// </summary>
      /// <param name="setNum"> This is the set number. </param>
      public void ResetSetCursor(int setNum)
      {
         // Check params.
         if(setNum < 0 || setNum >= sets.Count)
         {
            Common.Log.DBG_Error("Invalid set num " + setNum.ToString() + ".");
            return;
         }

         setScreen(sets[setNum].Cursor);
      }


      /// <summary>
      /// This sets the drawing cursor to default values.
      /// </summary>
      /// <param name="screen"> This is the cursor to reset. </param>
      private void setScreen(SetCursor screen)
      {
         // This indicates the current stage.
         screen.StageIndex = 0;

         // This indicates the timing channel.
         screen.ChannelIndex = 0;

         // This indicates the time when the current stage started.
         screen.LastChangeTime = context.Time;
      }


      /// <summary>
      /// This adds a new stage to a set and gives it default settings.
      /// </summary>
      /// <param name="set"> This is the set to add the stage to. </param>
      /// <returns> Returns true if all went okay, and false otherwise. </returns>
      public bool InitLastStage(PictureSet set)
      {
         // Set must be okay.
         if(set == null || set.Marker != SetCheckValue)
         {
            Common.Log.DBG_Invalid(null);
            return false;
         }
         // AddStage allows a set with no stages. The stage it appends becomes the last one, which
         // the code below then fills in.
         if(AddStage(set) == false)
         {
            return false;
         }

         // Set the last picture stage.
         Stage stage = set.Stages[set.Stages.Count - 1];
         stage.TexNum2 = -1;
         stage.Transition.StartArea = new Engine.Dimension(0.0f, 0.0f, 1.0f, 1.0f);
         stage.TexCoords.InitialCoords = new Engine.TexCoords(0.0f, 0.0f, 1.0f, 1.0f);
         stage.Rotation.Enabled = false;
         stage.Rotation.Mode = 0;
         stage.Rotation.StartAngle = 0.0f;
         stage.Rotation.EndAngle = 0.0f;
         stage.Rotation.Speed = 0.0f;
         stage.Rotation.SpeedScale = 1.0f;
         stage.Alpha.Show2 = true;
         stage.Alpha.FadeIn = 0.0f;
         stage.Alpha.Hold = 0.0f;
         stage.Alpha.FadeOut = 1.0f;
         stage.Alpha.Rest = 0.0f;
         stage.Alpha.Level = 1.0f;
         stage.Alpha.BlendType = 0;
         stage.Alpha.ThrobOn = false;
         stage.Alpha.ThrobMinLevel = 0.0f;
         stage.Alpha.ThrobSpeed = 0.5f;
         stage.Alpha.ThrobMult = 1.0f;
         stage.TexCoords.UseDefault = true;
         stage.TexCoords.Coords = new Engine.TexCoords(0.0f, 0.0f, 1.0f, 1.0f);
         stage.TexCoords.Tile = new Microsoft.Xna.Framework.Vector2(1.0f, 1.0f);
         stage.TexCoords.Move = false;
         stage.TexCoords.MoveSpeed = Microsoft.Xna.Framework.Vector2.Zero;

         // Set the last picture stage's internals.
         InitStageState(stage);

         // Good InitLastStage() call.
         return true;
      }


      /// <summary>
      /// This function sets the internal state for the passed picture stage.
      /// </summary>
      /// <param name="stage"> This is the stage needing the state set. </param>
      public void InitStageState(Stage stage)
      {
         // Check stage.
         if(stage == null)
         {
            Common.Log.DBG_Null(null);
            return;
         }
         
         // Main rectangle.
         StageState state = stage.State;
         // Phase 0 with direction up means the area starts at StartArea and grows toward EndArea.
         state.Area.Phase = 0.0f;
         state.Area.Direction = 1;
         state.Area.Area = new Engine.Dimension(ref stage.Transition.StartArea);

         // Rotate.
         state.Rotation.Angle = stage.Rotation.StartAngle;
         state.Rotation.Direction = 1;

         // Alpha.
         state.Times.ThrobLevel = 0.0f;
         state.Times.AlphaPhase = 0.0f;
         ComputeTransitionTimes(in stage.Alpha, ref state.Times);

         // Texture.
         UpdateTexCoords(ref stage);

         // Stage position.
         UpdateRandomPosition(in stage.Transition, ref state.Area);
      }


      /// <summary>
      /// This function computes the transition times from the alpha settings.
      /// </summary>
      /// <param name="alpha"> This is the source alpha settings to use. </param>
      /// <param name="times"> This is the destination transition times. </param>
      public void ComputeTransitionTimes(in AlphaSettings alpha, ref TransitionTimes times)
      {
         // Check param.
         if(alpha == null || times == null)
         {
            Common.Log.DBG_Null(null);
            return;
         }
         
         // Transfer timing values.
         for(sbyte sb1 = 0; sb1 < 2; sb1++)
         {
            times.FadeInTimes[sb1] = alpha.FadeIn;
            times.HoldTimes[sb1] = alpha.Hold;
            times.FadeOutTimes[sb1] = alpha.FadeOut;
            times.RestTimes[sb1] = alpha.Rest;
         }

         // Time corrections #1.
         if(alpha.FadeIn > 5.0f)
         {
            times.FadeInTimes[1] = 5.0f;
         }
         if(alpha.Hold > 5.0f)
         {
            times.HoldTimes[1] = 5.0f;
         }
         if(alpha.FadeOut > 5.0f)
         {
            times.FadeOutTimes[1] = 5.0f;
         }
         if(alpha.Rest > 5.0f)
         {
            times.RestTimes[1] = 5.0f;
         }

         // Time corrections #2.
         if(alpha.FadeIn > 10.0f)
         {
            times.FadeInTimes[1] /= 10.0f;
         }
         if(alpha.Hold > 10.0f)
         {
            times.HoldTimes[1] /= 10.0f;
         }
         if(alpha.FadeOut > 10.0f)
         {
            times.FadeOutTimes[1] /= 10.0f;
         }
         if(alpha.Rest > 10.0f)
         {
            times.RestTimes[1] /= 10.0f;
         }

         // Finish the sums.
         for(sbyte sb1 = 0; sb1 < 2; sb1++)
         {
            // The total is the stage length the cursor waits for before advancing. A total of zero
            // makes the stage change on every update.
            times.TotalTimes[sb1] = times.FadeOutTimes[sb1] + times.FadeInTimes[sb1] + times.HoldTimes[sb1] + times.RestTimes[sb1];
         }
      }


      /// <summary>
      /// This function sets the texture coords for a picture.
      /// </summary>
      /// <param name="grp"> This is the set number the stage is in. </param>
      /// <param name="num"> This is the stage number in the set. </param>
      public void UpdateStageTexCoords(int grp, int num)
      {
         // Check params.
         if(grp < 0 || grp >= sets.Count)
         {
            Common.Log.DBG_Error("Bad set num: " + grp.ToString());
            return;
         }
         if(num < 0 || num >= sets[grp].Stages.Count)
         {
            Common.Log.DBG_Error("Bad stage num: " + num.ToString());
            return;
         }

         // Get the stage.
         Stage stage = sets[grp].Stages[num];

         // Insert the texture coords.
         if(stage.TexCoords.UseDefault == true)
         {
            stage.State.TexCoords.TexCoords = new Engine.TexCoords(0.0f, 0.0f, stage.TexCoords.Tile.X, stage.TexCoords.Tile.Y);
         }
         else
         {
            stage.State.TexCoords.TexCoords = new Engine.TexCoords(ref stage.TexCoords.Coords);
         }
      }


      /// <summary>
      /// This function sets the texture coords for a picture.
      /// </summary>
      /// <param name="picture_stage"> This is the picture-stage having its texture coords set. </param>
      public void UpdateTexCoords(ref Stage picture_stage)
      {
         // Check params.
         if(picture_stage == null)
         {
            Common.Log.DBG_Null(null);
            return;
         }
         
         // Insert the texture coords.
         if(picture_stage.TexCoords.UseDefault == true)
         {
            picture_stage.State.TexCoords.TexCoords = new Engine.TexCoords(0.0f, 0.0f, picture_stage.TexCoords.Tile.X, picture_stage.TexCoords.Tile.Y);
         }
         else
         {
            picture_stage.State.TexCoords.TexCoords = new Engine.TexCoords(ref picture_stage.TexCoords.Coords);
         }
      }


      /// <summary>
      /// This function picks a new random position for a picture that uses the random transition.
      /// </summary>
      /// <param name="sourceArea"> This is the transition settings. </param>
      /// <param name="destArea"> This is the area state that receives the new position. </param>
      public void UpdateRandomPosition(in TransitionSettings sourceArea, ref AreaState destArea)
      {
         // Check params.
         if(sourceArea == null || destArea == null)
         {
            Common.Log.DBG_Null(null);
            return;
         }

         // Do we need to bother?
         if(sourceArea.Type != TransitionType.Random)
         {
            return;
         }

         // Set the position.
         destArea.Offset.X = Common.FloatCompare.RandomRange(sourceArea.RandomArea.X, sourceArea.RandomArea.X + sourceArea.RandomArea.W - sourceArea.StartArea.W, false);
         destArea.Offset.Y = Common.FloatCompare.RandomRange(sourceArea.RandomArea.Y, sourceArea.RandomArea.Y + sourceArea.RandomArea.H - sourceArea.StartArea.H, false);
      }


      /// <summary>
      /// This functions to delete a stage from a picture-set.
      /// </summary>
      /// <param name="set"> This is the set containing the stage number. </param>
      /// <param name="stageNum"> This is the stage number to delete. </param>
      /// <returns> Returns true if it removed the stage, and false otherwise. </returns>
      public bool RemoveStage(PictureSet set, int stageNum)
      {
         // Check params.
         if(ValidateSet(set, false) == false)
         {
            return false;
         }
         if(stageNum < 0 || stageNum >= set.Stages.Count)
         {
            Common.Log.DBG_Error("Invalid stage num " + stageNum.ToString() + ".");
            return false;
         }

         // Take the graphics down.
         bool wasBusy = IsGraphicsCreated();
         DisposeGraphics();

         // Remove it.
         if(set.Stages.Count == 1)
         {
            // Only one stage, so clear the set.
            set.Stages.Clear();
         }
         else
         {
            // Delete the stage.
            set.Stages.RemoveAt(stageNum);
         }

         // Start it up again.
         if(wasBusy != false)
         {
            CreateGraphics();
         }
         return true;
      }


      /// <summary>
      /// This functions to delete a whole picture-set.
      /// </summary>
      /// <param name="setNum"> This is the set number to delete. </param>
      /// <returns> Returns true if it removed the set, and false otherwise. </returns>
      public bool RemoveSet(int setNum)
      {
         // Check params.
         if(setNum < 0 || setNum >= sets.Count)
         {
            Common.Log.DBG_Error("Invalid set num " + setNum.ToString() + ".");
            return false;
         }

         // Take the graphics down.
         bool wasBusy = IsGraphicsCreated();
         DisposeGraphics();

         // Remove it.
         if(sets.Count == 1)
         {
            // Only one set, so clear the set and list.
            ClearSetStagesAt(0);
            // With only one set left, the list is emptied instead of removing by index.
            sets.Clear();
         }
         else
         {
            // Delete the set.
            ClearSetStagesAt(setNum);
            sets.RemoveAt(setNum);
         }

         // Start it up again.
         if(wasBusy != false)
         {
            CreateGraphics();
         }
         return true;
      }


      /// <summary>
      /// This functions to add a texture to the picture class. The path and filename are put together
      /// to check that the file exists.
      /// </summary>
      /// <param name="strPath"> This is the folder of the file. If it's empty, the base path is used. </param>
      /// <param name="strFileName"> This is the file to add (without the path). </param>
      /// <returns> This returns true or false for good or bad. </returns>
      public bool AddTexture(string strPath, string strFileName)
      {
         // Check params.
         if(strFileName == null || Common.StringUtil.IsEmpty(strFileName) == true)
         {
            Common.Log.DBG_Error("No filename");
            return false;
         }

         // Put the path and filename together.
         string strFullPath;
         // The explicit path wins, then the base path, then the bare filename. Only the given path
         // is stored, so the texture's folder stays empty when the base path was used.
         if(Common.StringUtil.HasText(strPath) == true)
         {
            strFullPath = strPath + "/" + strFileName;
         }
         else if(Common.StringUtil.HasText(basePath) == true)
         {
            strFullPath = basePath + "/" + strFileName;
         }
         else
         {
            strFullPath = strFileName;
         }
         // Check the file path/filename.
         if(Tutorials.FileStorage.FileExists(strFullPath, true) == false)
         {
            return false;
         }

         // Add the file to the texture list. Note that the texture has not
         // been uploaded to the graphics card at this point.
         TextureSource newTexture = new TextureSource
         {
            Folder = strPath,
            FileName = strFileName
         };
         textures.Add(newTexture);

         // Reset the graphics, if necessary.
         if(graphicsCreated == true)
         {
            DisposeGraphics();
            CreateGraphics();
         }

         // Good AddTexture() call.
         return true;
      }


      /// <summary>
      /// This functions deletes a texture from the picture class.
      /// </summary>
      /// <param name="tex_num"> This is the texture number to delete. </param>
      /// <returns> This returns true if all's okay, and false otherwise. </returns>
      public bool RemoveTexture(int tex_num)
      {
         // Check params.
         if(textures == null)
         {
            Common.Log.DBG_Error("No textures");
            return false;
         }
         if(tex_num < 0 || tex_num >= textures.Count)
         {
            Common.Log.DBG_Error("Invalid tex num " + tex_num.ToString() + ".");
            return false;
         }

         // Do graphics need to be deleted?
         bool doneWithGraphics = graphicsCreated;
         DisposeGraphics();

         // Update references.
         for(Int32 set_loop = 0; set_loop < GetSetCount(); set_loop++)
         {
            for(Int32 stage_loop = 0; stage_loop < GetStageCount(sets[set_loop]); stage_loop++)
            {
               Stage stage = GetStage(sets[set_loop], stage_loop);
               if(stage != null)
               {
                  // Texture indices above the removed one shift down by one so that stages keep
                  // pointing at the same files. Stages that used the removed texture lose their
                  // texture.
                  if(stage.TexNum2 > tex_num)
                  {
                     stage.TexNum2--;
                  }
                  else if(stage.TexNum2 == tex_num)
                  {
                     stage.TexNum2 = -1;
                  }
               }
            }
         }

         // Delete the texture.
         textures.RemoveAt(tex_num);

         // Restore graphics, if necessary.
         if(doneWithGraphics != false)
         {
            CreateGraphics();
         }

         // Good RemoveTexture() call.
         return true;
      }


      /// <summary>
      /// This returns the number of textures in the picture class.
      /// </summary>
      /// <returns> This returns the number of textures in the picture class. </returns>
      public int GetTextureCount()
      {
         return textures.Count;
      }


      /// <summary>
      /// This returns the texture in the picture class that's sought or null if is a bad index.
      /// </summary>
      /// <param name="pic_num"> This is the index of the texture to get, where the first texture is 0. </param>
      /// <returns> This returns the texture in the picture class that's sought or null. </returns>
      public TextureSource GetTexture(int pic_num)
      {
         // Check params.
         if(pic_num < 0 || pic_num >= textures.Count)
         {
            Common.Log.DBG_Error("Invalid tex num " + pic_num.ToString() + ".");
            return null;
         }

         // Return the texture.
         return textures[pic_num];
      }


      /// <summary>
      /// This returns the number of picture-sets.
      /// </summary>
      /// <returns> This returns the number of picture-sets. </returns>
      public int GetSetCount()
      {
         return sets.Count;
      }


      /// <summary>
      /// This will get a picture-set.
      /// </summary>
      /// <param name="setNum"> This is the set number to return. </param>
      /// <returns> This returns the set sought, or null if something is wrong. </returns>
      public PictureSet GetSet(int setNum)
      {
         // Check params.
         if(setNum < 0 || setNum >= sets.Count)
         {
            Common.Log.DBG_Error("Invalid set num " + setNum.ToString() + ".");
            return null;
         }
         // Sets without stages are treated as missing, so callers such as DrawSet skip them.
         if(sets[setNum].Stages.Count < 1)    // Nothing there?
         {
            Common.Log.DBG_Error("Set num " + setNum.ToString() + " has no stages.");
            return null;
         }

         // Good GetSet() call.
         return sets[setNum];
      }


      /// <summary>
      /// This function returns the drawing cursor of a set.
      /// </summary>
      /// <param name="setNum"> This is the set number. </param>
      /// <returns> This returns the set's cursor, or null if the set number is bad. </returns>
      public SetCursor GetSetCursor(int setNum)
      {
         // Check params.
         if(setNum < 0 || setNum >= sets.Count)
         {
            Common.Log.DBG_Error("Invalid set num " + setNum.ToString() + ".");
            return null;
         }

         // Return the cursor.
         return sets[setNum].Cursor;
      }


      /// <summary>
      /// This returns the number of stages in a picture-set.
      /// </summary>
      /// <param name="set"> This is the picture-set that contains the stages. </param>
      /// <returns> This returns the stage count. </returns>
      public int GetStageCount(PictureSet set)
      {
         // Check params.
         if(set == null)
         {
            Common.Log.DBG_Null(null);
            return 0;
         }

         // Good GetStageCount() call.
         return set.Stages.Count;
      }


      /// <summary>
      /// This functions to get a stage from a picture-set.
      /// </summary>
      /// <param name="set"> This is the set containing the stage. </param>
      /// <param name="stage_num"> This is the stage number to get. </param>
      /// <returns> This returns the stage, or null if something is wrong. </returns>
      public Stage GetStage(PictureSet set, int stage_num)
      {
         // Check params.
         if(set == null)
         {
            Common.Log.DBG_Null(null);
            return null;
         }
         if(stage_num < 0 || stage_num >= set.Stages.Count)
         {
            Common.Log.DBG_Error("Invalid stage num " + stage_num.ToString() + ".");
            return null;
         }

         // Return the stage.
         return set.Stages[stage_num];
      }


      /// <summary>
      /// This functions to get a stage's internal state from a picture-set.
      /// </summary>
      /// <param name="set"> This is the set containing the stage. </param>
      /// <param name="stage_num"> This is the stage number to get. </param>
      /// <returns> This returns the stage's state, or null if something is wrong. </returns>
      public StageState GetStageState(PictureSet set, int stage_num)
      {
         // Check params.
         if(set == null)
         {
            Common.Log.DBG_Null(null);
            return null;
         }
         if(stage_num < 0 || stage_num >= set.Stages.Count)
         {
            Common.Log.DBG_Error("Invalid stage num " + stage_num.ToString() + ".");
            return null;
         }

         // Return the stage's state.
         return set.Stages[stage_num].State;
      }


      /// <summary>
      /// This creates and loads the graphics for the textures that are used by a shown stage.
      /// </summary>
      /// <returns> This returns true if all went okay, and false otherwise. </returns>
      public bool CreateGraphics()
      {
         bool ret_val = true;

         // Is there anything to process?
         if(textures.Count < 1)
         {
            return true;
         }

         // Double-check settings.
         if(graphicsCreated != false)
         {
            Common.Log.DBG_Error("Graphics already created (continuing...)");
         }

         // Process the textures.
         for(Int32 tex_loop = 0; tex_loop < textures.Count; tex_loop++)
         {
            // Create the image.
            TextureSource texture = textures[tex_loop];
            if(Common.StringUtil.HasText(texture.FileName) == true)
            {
               // Only upload if it's actually used!
               bool is_used = false;
               // A texture is uploaded only if some stage shown by its own or by the locked stage
               // 0's Show2 uses it. Setting the loop counters past their ends stops both loops at
               // the first match.
               for(Int32 set_loop = 0; set_loop < sets.Count; set_loop++)
               {
                  // GetSet returns null for sets with no stages, so those sets never count a
                  // texture as used.
                  PictureSet set = GetSet(set_loop);
                  if(set != null)
                  {
                     for(Int32 stage_loop = 0; stage_loop < set.Stages.Count; stage_loop++)
                     {
                        Stage stage = set.Stages[stage_loop];
                        if(stage.TexNum2 == tex_loop)
                        {
                           bool is_shown;
                           if(stage_loop == 0 || stage.LockAlpha == false)
                           {
                              is_shown = stage.Alpha.Show2;
                           }
                           else
                           {
                              is_shown = set.Stages[0].Alpha.Show2;
                           }
                           if(is_shown == true)
                           {
                              is_used = true;
                              stage_loop = set.Stages.Count;
                              set_loop = sets.Count;
                           }
                        }
                     }
                  }
               }

               if(is_used == true)
               {
                  bool is_bitmap = false;
                  Int32 fn_len = texture.FileName.Length;            // Get the length of the filename.
                  // .png and .tga files are loaded with their own alpha channel. Other formats use
                  // the default alpha handling.
                  if(fn_len > 4 && (texture.FileName.Substring(fn_len - 4).Equals(".png", StringComparison.OrdinalIgnoreCase) == true || texture.FileName.Substring(fn_len - 4).Equals(".tga", StringComparison.OrdinalIgnoreCase) == true))    // true if it is a .png or .tga file.
                  {
                     is_bitmap = true;
                  }

                  // Get the name of the picture, possibly with an added path.
                  string file_path = null;
                  // When a file locator is set, its result replaces the path built from Folder or
                  // basePath. An empty result skips the texture and marks the call as failed.
                  if(fileLocator != null)
                  {
                     if(Common.StringUtil.HasText(texture.Folder) == true)
                     {
                        file_path = fileLocator(texture.Folder, texture.FileName);
                     }
                     else if(basePath != null)
                     {
                        file_path = fileLocator(basePath, texture.FileName);
                     }
                     else
                     {
                        file_path = fileLocator(null, texture.FileName);
                     }
                     if(Common.StringUtil.IsEmpty(file_path) == true)
                     {
                        Common.Log.DBG_Error("No file returned for <" + texture.FileName + ">");
                        ret_val = false;
                     }
                  }
                  else if(Common.StringUtil.HasText(texture.Folder) == true)
                  {
                     file_path = texture.Folder + "/" + texture.FileName;
                  }
                  else if(Common.StringUtil.HasText(basePath) == true)
                  {
                     file_path = basePath + "/" + texture.FileName;
                  }
                  else
                  {
                     file_path = texture.FileName;
                  }

                  // Does the file exist?
                  if(Common.StringUtil.HasText(file_path) == true)
                  {
                     if(Tutorials.FileStorage.FileExists(file_path, true) == true)
                     {
                        // Create the texture object, if necessary.
                        if(texture.Picture == null)
                        {
                           texture.Picture = new ManagedTexture(context, "Picture", false);
                        }

                        // Load the texture, using the file's alpha for .png and .tga files.
                        if(is_bitmap == true)
                        {
                           texture.Picture.LoadTexture(file_path, true, ManagedTexture.AlphaType.FileAlpha);
                        }
                        else
                        {
                           texture.Picture.LoadTexture(file_path, false, ManagedTexture.AlphaType.Default);
                        }

                        // Check the graphic.
                        if(texture.Picture.HasTexture() == false)
                        {
                           ret_val = false;
                        }
                     }
                     else
                     {
                        ret_val = false;
                     }
                  }
               }
            }
            else
            {
               Common.Log.DBG_Error("No texture filename");
               ret_val = false;
            }
         }

         // Done with graphics.
         graphicsCreated = true;

         // Good CreateGraphics() call.
         return ret_val;
      }


      /// <summary>
      /// This functions to free all graphics. Use this when you want to remove graphics without clearing
      /// the class, as you can call CreateGraphics() again to restore the graphics.
      /// </summary>
      public void DisposeGraphics()
      {
         // Anything to do?
         if(graphicsCreated == false)
         {
            return;
         }

         // Free the pics.
         for(Int32 loop = 0; loop < textures.Count; loop++)
         {
            TextureSource texture = textures[loop];
            if(texture.Picture != null)
            {
               texture.Picture.Release();                                 // Free the graphics.
               texture.Picture = null;
            }
         }

         // Done with graphics.
         graphicsCreated = false;
      }


      /// <summary>
      /// This advances the animation of all picture-sets: stage changes, area transitions, rotation,
      /// alpha throbbing and texture coordinate movement.
      /// </summary>
      /// <param name="dif"> This is the multiplier for the frame's time difference (just send 1.0f normally). </param>
      public void UpdateAnimation(float dif = 1.0f)
      {
         // Modify each picture-set.
         Single blend_dif = context.TimeDelta * dif;
         for(Int32 set_loop = 0, maxset = sets.Count; set_loop < maxset; set_loop++)
         {
            // Check some things that need checkin'.
            PictureSet set = sets[set_loop];
            SetCursor set_screen = set.Cursor;
            if(set_screen.StageIndex < 0 || set_screen.StageIndex >= set.Stages.Count)
            {
               continue;
            }

            // Get the proper settings and states.
            TransitionSettings transition;
            AreaState area;
            RotationSettings rotate;
            RotationState rot_val;
            AlphaSettings alpha;
            TransitionTimes alpha_val;
            TexCoordSettings tex_coords;
            TexCoordsState tex_val;
            Stage stage = set.Stages[set_screen.StageIndex];
            StageState stage_internals = set.Stages[set_screen.StageIndex].State;
            // A single-stage set never advances and never uses the lock flags, since it has no
            // stage 0 to borrow from other than itself.
            if(set.Stages.Count > 1)
            {
               // Check for the current stage.
               if(set_screen.StageIndex > 0 && stage.LockAlpha == true)
               {
                  alpha_val = set.Stages[0].State.Times;
               }
               else
               {
                  alpha_val = stage_internals.Times;
               }

               // Advance to next stage?
               if(context.Time >= set_screen.LastChangeTime + alpha_val.TotalTimes[set_screen.ChannelIndex])
               {
                  set_screen.LastChangeTime = context.Time;
                  // Wraps to stage 0 after the last stage, so a set cycles forever. The cursor is
                  // updated in place, so DrawSet sees the new stage on the same frame.
                  set_screen.StageIndex++;
                  if(set_screen.StageIndex >= set.Stages.Count)
                  {
                     set_screen.StageIndex = 0;
                  }
                  stage = set.Stages[set_screen.StageIndex];
                  stage_internals = set.Stages[set_screen.StageIndex].State;
               }

               // Lock flags only apply to stages after the first. When a stage locks an aspect, it
               // reads and animates stage 0's settings and state objects, so advancing a locked
               // stage also moves stage 0's values.
               if(set_screen.StageIndex > 0)
               {
                  // Find all appropriate values.
                  if(stage.LockArea == true)
                  {
                     transition = set.Stages[0].Transition;
                     area = set.Stages[0].State.Area;
                  }
                  else
                  {
                     transition = stage.Transition;
                     area = stage_internals.Area;
                  }
                  if(stage.LockRotation == true)
                  {
                     rotate = set.Stages[0].Rotation;
                     rot_val = set.Stages[0].State.Rotation;
                  }
                  else
                  {
                     rotate = stage.Rotation;
                     rot_val = stage_internals.Rotation;
                  }
                  if(stage.LockAlpha == true)
                  {
                     alpha = set.Stages[0].Alpha;
                     alpha_val = set.Stages[0].State.Times;
                  }
                  else
                  {
                     alpha = stage.Alpha;
                     alpha_val = stage_internals.Times;
                  }
                  if(stage.LockTexCoords == true)
                  {
                     tex_coords = set.Stages[0].TexCoords;
                     tex_val = set.Stages[0].State.TexCoords;
                  }
                  else
                  {
                     tex_coords = stage.TexCoords;
                     tex_val = stage_internals.TexCoords;
                  }
               }
               else
               {
                  // Find all appropriate values.
                  transition = stage.Transition;
                  area = stage_internals.Area;
                  rotate = stage.Rotation;
                  rot_val = stage_internals.Rotation;
                  alpha = stage.Alpha;
                  alpha_val = stage_internals.Times;
                  tex_coords = stage.TexCoords;
                  tex_val = stage_internals.TexCoords;
               }
            }
            else
            {
               // Find all appropriate values.
               transition = stage.Transition;
               area = stage_internals.Area;
               rotate = stage.Rotation;
               rot_val = stage_internals.Rotation;
               alpha = stage.Alpha;
               alpha_val = stage_internals.Times;
               tex_coords = stage.TexCoords;
               tex_val = stage_internals.TexCoords;
            }

            // Change size.
            if(transition.Type > 0)
            {
               // Repeat wraps Phase back into 0..1 by subtracting 1. Random does not use Phase at
               // all. All other types bounce Phase between 0 and 1.
               if(transition.Type == TransitionType.Repeat)
               {
                  area.Phase += transition.Speed * transition.SpeedScale * blend_dif;
                  if(area.Phase >= 1.0f)
                  {
                     area.Phase--;
                  }
               }
               else if(transition.Type != TransitionType.Random)
               {
                  if(area.Direction >= 0)
                  {
                     area.Phase += transition.Speed * transition.SpeedScale * blend_dif;
                     if(area.Phase >= 1.0f)
                     {
                        area.Phase = 1.0f;
                        area.Direction = -1;
                     }
                  }
                  else if(area.Direction < 0)
                  {
                     area.Phase -= transition.Speed * transition.SpeedScale * blend_dif;
                     if(area.Phase <= 0.0f)
                     {
                        area.Phase = 0.0f;
                        area.Direction = 1;
                     }
                  }
               }
               UpdateStageArea(transition, area, alpha_val);
            }

            // Change rotation.
            if(rotate.Enabled == true)
            {
               // Rotation modes: 0 holds StartAngle. 1 spins and jumps back to StartAngle at
               // EndAngle. 2 spins freely and wraps at 360. 3 ping-pongs linearly between the two
               // angles. Any higher value ping-pongs along the sine curve.
               if(rotate.Mode > 0)
               {
                  if(rotate.Mode <= 2)
                  {
                     rot_val.Angle += rotate.Speed * rotate.SpeedScale * blend_dif;
                     if(rotate.Mode == 1)
                     {
                        if(rot_val.Angle >= rotate.EndAngle)
                        {
                           rot_val.Angle = rotate.StartAngle;
                        }
                     }
                     else if(rot_val.Angle >= 360.0f)
                     {
                        rot_val.Angle -= 360.0f;
                     }
                  }
                  else if(rotate.Mode == 3)
                  {
                     if(rot_val.Direction >= 0)
                     {
                        rot_val.Angle += rotate.Speed * rotate.SpeedScale * blend_dif;
                        // Mode 3 accepts the angles in either order. The upper bound is whichever
                        // of StartAngle and EndAngle is larger.
                        if(rotate.EndAngle > rotate.StartAngle && rot_val.Angle >= rotate.EndAngle)
                        {
                           rot_val.Angle = rotate.EndAngle;
                           rot_val.Direction = -1;
                        }
                        else if(rotate.StartAngle > rotate.EndAngle && rot_val.Angle >= rotate.StartAngle)
                        {
                           rot_val.Angle = rotate.StartAngle;
                           rot_val.Direction = -1;
                        }
                     }
                     else
                     {
                        rot_val.Angle -= rotate.Speed * rotate.SpeedScale * blend_dif;
                        if(rotate.StartAngle < rotate.EndAngle && rot_val.Angle <= rotate.StartAngle)
                        {
                           rot_val.Angle = rotate.StartAngle;
                           rot_val.Direction = 1;
                        }
                        else if(rotate.EndAngle < rotate.StartAngle && rot_val.Angle <= rotate.EndAngle)
                        {
                           rot_val.Angle = rotate.EndAngle;
                           rot_val.Direction = 1;
                        }
                     }
                  }
                  else
                  {
                     if(rotate.EndAngle != rotate.StartAngle)
                     {
                        // The speed is divided by the angle span so that Progress moves at the
                        // same angular rate whatever the span. For example, speed 30 over a span
                        // of 60 degrees adds 0.5 progress per time unit.
                        float unit_dif = Common.Interpolation.Abs(rotate.EndAngle - rotate.StartAngle);
                        if(rot_val.Direction >= 0)
                        {
                           rot_val.Progress += rotate.Speed * rotate.SpeedScale * blend_dif / unit_dif;
                           if(rot_val.Progress >= 1.0f)
                           {
                              rot_val.Direction = -1;
                           }
                        }
                        else
                        {
                           rot_val.Progress -= rotate.Speed * rotate.SpeedScale * blend_dif / unit_dif;
                           if(rot_val.Progress <= 0.0f)
                           {
                              rot_val.Direction = 1;
                           }
                        }
                        float sin_dif;
                        // Maps a linear 0..1 progress onto a sine-shaped 0..1 factor. Progress 0
                        // gives 0 and progress 1 gives 1, easing in and out around the middle,
                        // so the motion is monotonic.
                        if(rot_val.Progress < 0.5f)
                        {
                           sin_dif = 0.5f - (float)Math.Sin((double)((1.0f - rot_val.Progress * 2.0f) * (float)(Math.PI / 2))) * 0.5f;
                        }
                        else
                        {
                           sin_dif = (float)Math.Sin((double)((rot_val.Progress - 0.5f) * 2.0f * (float)(Math.PI / 2))) * 0.5f + 0.5f;
                        }
                        if(rotate.EndAngle > rotate.StartAngle)
                        {
                           rot_val.Angle = (rotate.EndAngle - rotate.StartAngle) * sin_dif + rotate.StartAngle;
                        }
                        else
                        {
                           rot_val.Angle = (rotate.StartAngle - rotate.EndAngle) * sin_dif + rotate.EndAngle;
                        }
                     }
                     else
                     {
                        rot_val.Angle = rotate.StartAngle;
                     }
                  }
               }
               else
               {
                  if(rot_val.Angle != rotate.StartAngle)
                  {
                     rot_val.Angle = rotate.StartAngle;
                  }
               }
            }

            // Change alpha.
            if(alpha.ThrobOn == true)
            {
               // Cycle advances the throb phase and returns a 0..1 factor that is mapped into the
               // range ThrobMinLevel..Level. When a cycle completes, a random-transition picture
               // gets a new random position.
               alpha_val.ThrobLevel = Common.FloatCompare.Cycle(ref alpha_val.AlphaPhase, blend_dif * alpha.ThrobSpeed * alpha.ThrobMult, out bool recalc_needed) * (alpha.Level - alpha.ThrobMinLevel) + alpha.ThrobMinLevel;
               if(recalc_needed == true)
               {
                  UpdateRandomPosition(in transition, ref area);
               }
            }

            // Change texture.
            if(tex_coords.Move == true)
            {
               if(tex_coords.MoveSpeed.X != 0.0f)
               {
                  // The scroll is scaled by the tile count so the visible speed stays the same
                  // when the texture is tiled. With the default coordinates, TU1 is wrapped into
                  // 0..1 and TU2 is kept one tile span ahead of it.
                  tex_val.TexCoords.TU1 += tex_coords.MoveSpeed.X * blend_dif * tex_coords.Tile.X;
                  if(tex_coords.UseDefault == true)
                  {
                     if(tex_val.TexCoords.TU1 >= 1.0f)
                     {
                        tex_val.TexCoords.TU1 -= 1.0f;
                     }
                     else if(tex_val.TexCoords.TU1 < 0.0f)
                     {
                        tex_val.TexCoords.TU1 += 1.0f;
                     }
                     tex_val.TexCoords.TU2 = tex_val.TexCoords.TU1 + tex_coords.Tile.X;
                  }
                  else
                  {
                     tex_val.TexCoords.TU2 = tex_val.TexCoords.TU1 + (tex_coords.Coords.TU2 - tex_coords.Coords.TU1) * tex_coords.Tile.X;
                     // With custom coordinates the window slides until it passes the right edge of
                     // the source rectangle, then snaps back to the start.
                     if(tex_val.TexCoords.TU1 > tex_coords.Coords.TU2)
                     {
                        tex_val.TexCoords.TU1 = tex_coords.Coords.TU1;
                        tex_val.TexCoords.TU2 = tex_coords.Coords.TU2;
                     }
                  }
               }
               if(tex_coords.MoveSpeed.Y != 0.0f)
               {
                  tex_val.TexCoords.TV1 += tex_coords.MoveSpeed.Y * blend_dif * tex_coords.Tile.Y;
                  if(tex_coords.UseDefault == true)
                  {
                     if(tex_val.TexCoords.TV1 >= 1.0f)
                     {
                        tex_val.TexCoords.TV1 -= 1.0f;
                     }
                     else if(tex_val.TexCoords.TV1 < 0.0f)
                     {
                        tex_val.TexCoords.TV1 += 1.0f;
                     }
                     tex_val.TexCoords.TV2 = tex_val.TexCoords.TV1 + tex_coords.Tile.Y;
                  }
                  else
                  {
                     tex_val.TexCoords.TV2 = tex_val.TexCoords.TV1 + (tex_coords.Coords.TV2 - tex_coords.Coords.TV1) * tex_coords.Tile.Y;
                     if(tex_val.TexCoords.TV1 > tex_coords.Coords.TV2)
                     {
                        tex_val.TexCoords.TV1 = tex_coords.Coords.TV1;
                        tex_val.TexCoords.TV2 = tex_coords.Coords.TV2;
                     }
                  }
               }
            }
         }
      }


      /// <summary>
      /// This function sets the current area of a picture from its transition settings.
      /// </summary>
      /// <param name="sourceArea"> This is the transition settings. </param>
      /// <param name="destArea"> This is the area state that receives the new area. </param>
      /// <param name="alphaTimes"> This is the transition times, whose throb level drives the random transition. </param>
      public void UpdateStageArea(TransitionSettings sourceArea, AreaState destArea, TransitionTimes alphaTimes)
      {
         // Check params.
         if(sourceArea == null || destArea == null)
         {
            Common.Log.DBG_Null(null);
            return;
         }

         // Do it.
         if(sourceArea.Type == TransitionType.Sine)
         {
            float sin_dif;
            if(destArea.Phase < 0.5f)
            {
               sin_dif = 0.5f - (float)Math.Sin((double)((1.0f - destArea.Phase * 2.0f) * (float)(Math.PI / 2))) * 0.5f;
            }
            else
            {
               sin_dif = (float)Math.Sin((double)((destArea.Phase - 0.5f) * 2.0f * (float)(Math.PI / 2))) * 0.5f + 0.5f;
            }
            destArea.Area = Common.Interpolation.Lerp(ref sourceArea.StartArea, ref sourceArea.EndArea, sin_dif);
         }
         else if(sourceArea.Type == TransitionType.Random)
         {
            // For the random transition, the current throb level sets the size between the start
            // and end areas, while the position comes from the random offset rather than from the
            // lerp.
            float min_to_max_dif = alphaTimes.ThrobLevel;
            destArea.Area = Common.Interpolation.Lerp(ref sourceArea.StartArea, ref sourceArea.EndArea, min_to_max_dif);
            destArea.Area.X = destArea.Offset.X;
            destArea.Area.Y = destArea.Offset.Y;
         }
         else
         {
            destArea.Area = Common.Interpolation.Lerp(ref sourceArea.StartArea, ref sourceArea.EndArea, destArea.Phase);
         }
      }


      /// <summary>
      /// This function sets the current stage of a picture-set and restarts its timing.
      /// </summary>
      /// <param name="setNum"> This is the set number. </param>
      /// <param name="stageNum"> This is the stage number to set. </param>
      public void SetCurrentStage(int setNum, int stageNum)
      {
         // Check params.
         if(setNum < 0 || setNum >= sets.Count)
         {
            Common.Log.DBG_Error("Bad set num: " + setNum.ToString());
            return;
         }

         // Set the values.
         sets[setNum].Cursor.StageIndex = stageNum;
         sets[setNum].Cursor.LastChangeTime = context.Time;
      }


      /// <summary>
      /// This sets which drawing area to use.
      /// </summary>
      /// <param name="dim"> This is the Dimension object for the drawing area. </param>
      public void SetDrawArea(in Engine.Dimension dim)
      {
         drawArea = dim;
      }


      /// <summary>
      /// This sets which drawing area to use.
      /// </summary>
      /// <param name="x"> This is x-axis value. </param>
      /// <param name="y"> This is the y-axis value. </param>
      /// <param name="w"> This is the width value. </param>
      /// <param name="h"> This is the height value. </param>
      public void SetDrawAreaRect(float x, float y, float w, float h)
      {
         drawArea = new Engine.Dimension(x, y, w, h);
      }
      #endregion
      #region Drawing functions


      /// <summary>
      /// This draws the current stage of every picture-set.
      /// </summary>
      public void DrawAll()
      {
         for(Int32 loop = 0, max = sets.Count; loop < max; loop++)
         {
            DrawSet(loop, 1.0f);
         }
      }


      /// <summary>
      /// This draws the current stage of every picture-set with the passed alpha multiplier.
      /// </summary>
      /// <param name="alpha"> This is the alpha multiplier. </param>
      public void DrawAllScaled(float alpha)
      {
         for(Int32 loop = 0, max = sets.Count; loop < max; loop++)
         {
            DrawSet(loop, alpha);
         }
      }


      /// <summary>
      /// This draws the current stage of a picture-set.
      /// </summary>
      /// <param name="set_num"> This is the set number to draw. </param>
      /// <param name="alpha"> This is the alpha multiplier. </param>
      private void DrawSet(int set_num, float alpha = 1.0f)
      {
         // Check params.
         PictureSet set = GetSet(set_num);
         if(set == null)
         {
            return;
         }
         // GetSet already rejects sets with no stages, and this guards against a cursor moved out
         // of range by SetCurrentStage, which does no range check of its own.
         if(sets[set_num].Cursor.StageIndex < 0 || sets[set_num].Cursor.StageIndex >= set.Stages.Count)
         {
            return;
         }

         SetCursor set_screen = set.Cursor;
         TextureSource texture;
         TransitionSettings transition;
         AreaState area;
         RotationSettings rotate;
         RotationState rot_val;
         AlphaSettings alpha2;
         TransitionTimes alpha_val;
         TexCoordsState tex_val;
         System.Nullable<Engine.Dimension> pos = null;
         ManagedTexture graphic;
         System.Nullable<Microsoft.Xna.Framework.Graphics.Viewport> srv_view = null;
         Microsoft.Xna.Framework.Matrix scr_xml_mat, pos_xml_mat;

         // Get the proper settings and states.
         Stage stage = set.Stages[set_screen.StageIndex];
         StageState stage_internals = set.Stages[set_screen.StageIndex].State;
         // Stages with no texture (-1) are never drawn. This is the normal state for new blank
         // stages.
         if(stage.TexNum2 < 0)
         {
            // No texture for this stage.
            return;
         }
         // Check for the current stage.
         if(set.Stages.Count > 1 && set_screen.StageIndex > 0)
         {
            if(stage.LockAlpha == true)
            {
               alpha2 = set.Stages[0].Alpha;
            }
            else
            {
               alpha2 = stage.Alpha;
            }
         }
         else
         {
            alpha2 = stage.Alpha;
         }
         // Are we showing this stage? if no, stop this function.
         if(alpha2.Show2 == false)
         {
            return;
         }
         if(set.Stages.Count > 1 && set_screen.StageIndex > 0)
         {
            // Find all appropriate values.
            if(stage.LockArea == true)
            {
               transition = set.Stages[0].Transition;
               area = set.Stages[0].State.Area;
            }
            else
            {
               transition = stage.Transition;
               area = stage_internals.Area;
            }
            if(stage.LockRotation == true)
            {
               rotate = set.Stages[0].Rotation;
               rot_val = set.Stages[0].State.Rotation;
            }
            else
            {
               rotate = stage.Rotation;
               rot_val = stage_internals.Rotation;
            }
            if(stage.LockAlpha == true)
            {
               alpha_val = set.Stages[0].State.Times;
            }
            else
            {
               alpha_val = stage_internals.Times;
            }
            if(stage.LockTexCoords == true)
            {
               tex_val = set.Stages[0].State.TexCoords;
            }
            else
            {
               tex_val = stage_internals.TexCoords;
            }
         }
         else
         {
            // Find all appropriate values.
            transition = stage.Transition;
            area = stage_internals.Area;
            rotate = stage.Rotation;
            rot_val = stage_internals.Rotation;
            alpha_val = stage_internals.Times;
            tex_val = stage_internals.TexCoords;
         }
         texture = GetTexture(stage.TexNum2);
         if(texture == null || texture.Picture == null)
         {
            return;
         }
         graphic = texture.Picture;

         // Get the position.
         pos = null;
         if(transition.Type > 0)
         {
            if(area.Area.W > 0.0f && area.Area.H > 0.0f)
            {
               pos = new Engine.Dimension(ref area.Area);
            }
         }
         else
         {
            if(transition.StartArea.W > 0.0f && transition.StartArea.H > 0.0f)
            {
               pos = new Engine.Dimension(ref transition.StartArea);
            }
         }

         // Alpha
         // Calculate the fade in/out alpha if we're in a chain.
         double step1, step2, step3;
         // Fade timing only applies when the set has more than one stage, because a single stage
         // never changes and would otherwise fade once and stay hidden.
         if(set.Stages.Count > 1)
         {
            // Fade-in: alpha rises from 0 to 1 over FadeInTimes after the stage starts. For
            // example, with a fade-in of 2 seconds, 0.5 seconds into the stage gives 1 - (1.5 / 2)
            // = 0.25.
            if(alpha_val.FadeInTimes[set_screen.ChannelIndex] > 0)
            {
               step1 = set_screen.LastChangeTime + alpha_val.FadeInTimes[set_screen.ChannelIndex];
               if(context.Time < step1)
               {
                  alpha *= 1.0f - (float)((step1 - context.Time) / alpha_val.FadeInTimes[set_screen.ChannelIndex]);
               }
            }
            // The HoldTimes value is used as the fade-out length here. The fade starts HoldTimes +
            // RestTimes before the end of the stage and drops alpha from 1 toward 0. For example,
            // with total 4, rest 1 and hold 1, it starts at 2 seconds and reaches 0 at 3 seconds.
            if(alpha_val.HoldTimes[set_screen.ChannelIndex] > 0)
            {
               step2 = set_screen.LastChangeTime + alpha_val.TotalTimes[set_screen.ChannelIndex] - alpha_val.RestTimes[set_screen.ChannelIndex] - alpha_val.HoldTimes[set_screen.ChannelIndex];
               if(context.Time >= step2)
               {
                  alpha *= 1.0f - (float)((context.Time - step2) / alpha_val.HoldTimes[set_screen.ChannelIndex]);
               }
            }
            // During the final RestTimes of the stage the picture is fully hidden, overriding any
            // earlier factor.
            if(alpha_val.RestTimes[set_screen.ChannelIndex] > 0)
            {
               step3 = set_screen.LastChangeTime + alpha_val.TotalTimes[set_screen.ChannelIndex] - alpha_val.RestTimes[set_screen.ChannelIndex];
               if(context.Time >= step3)
               {
                  alpha = 0.0f;
               }
            }
         }

         // Scale alpha.
         if(alpha == 1.0f)
         {
            if(alpha2.ThrobOn == true)
            {
               graphic.SetAlpha(alpha2.Level * alpha_val.ThrobLevel);
            }
            else
            {
               graphic.SetAlpha(alpha2.Level);
            }
         }
         else
         {
            if(alpha2.ThrobOn == true)
            {
               graphic.SetAlpha(alpha2.Level * alpha_val.ThrobLevel * alpha);
            }
            else
            {
               graphic.SetAlpha(alpha2.Level * alpha);
            }
         }

         // Alpha blend
         graphic.SetTexCoords(ref tex_val.TexCoords);
         // Zero keeps the current blend mode. Only a nonzero type changes the mode, and only that
         // case resets it after drawing.
         if(alpha2.BlendType > 0)
         {
            switch(alpha2.BlendType)
            {
               case 1:
                  context.Graphics.SetBlendMode(Common.ContentLoader.BlendMode.Mode1);
                  break;
               case 2:
                  context.Graphics.SetBlendMode(Common.ContentLoader.BlendMode.Mode2);
                  break;
               case 3:
                  context.Graphics.SetBlendMode(Common.ContentLoader.BlendMode.Mode3);
                  break;
               case 4:
                  context.Graphics.SetBlendMode(Common.ContentLoader.BlendMode.Mode4);
                  break;
               case 5:
                  context.Graphics.SetBlendMode(Common.ContentLoader.BlendMode.Mode5);
                  break;
               case 6:
                  context.Graphics.SetBlendMode(Common.ContentLoader.BlendMode.Mode6);
                  break;
               case 7:
                  context.Graphics.SetBlendMode(Common.ContentLoader.BlendMode.Mode7);
                  break;
               case 8:
                  context.Graphics.SetBlendMode(Common.ContentLoader.BlendMode.Mode8);
                  break;
               case 9:
                  context.Graphics.SetBlendMode(Common.ContentLoader.BlendMode.Mode9);
                  break;
               case 10:
                  context.Graphics.SetBlendMode(Common.ContentLoader.BlendMode.Mode10);
                  break;
               case 11:
                  context.Graphics.SetBlendMode(Common.ContentLoader.BlendMode.Mode11);
                  break;
               case 12:
                  context.Graphics.SetBlendMode(Common.ContentLoader.BlendMode.Mode12);
                  break;
               case 13:
                  context.Graphics.SetBlendMode(Common.ContentLoader.BlendMode.Mode13);
                  break;
               case 14:
                  context.Graphics.SetBlendMode(Common.ContentLoader.BlendMode.Mode14);
                  break;
               case 15:
                  context.Graphics.SetBlendMode(Common.ContentLoader.BlendMode.Mode15);
                  break;
               case 16:
                  context.Graphics.SetBlendMode(Common.ContentLoader.BlendMode.Mode16);
                  break;
               case 17:
                  context.Graphics.SetBlendMode(Common.ContentLoader.BlendMode.Mode17);
                  break;
               case 18:
                  context.Graphics.SetBlendMode(Common.ContentLoader.BlendMode.Mode18);
                  break;
               case 19:
                  context.Graphics.SetBlendMode(Common.ContentLoader.BlendMode.Mode19);
                  break;
               case 20:
                  // Value 20 is rejected and leaves the blend mode as it is. Values above 20 fall
                  // through to the default mode.
                  Common.Log.DBG_Error("Invalid blend num");
                  break;
               default:
                  context.Graphics.SetBlendMode(Common.ContentLoader.BlendMode.ModeDefault);
                  break;
            }
         }

         // Check to see if there's something to draw.
         if(pos == null)
         {
            Common.Log.DBG_Error("No pos.");
            return;
         }

         // Convert the position to -1..1 space.
         pos = new Engine.Dimension((2.0f * pos.Value.X) - 1.0f, (2.0f * pos.Value.Y) - 1.0f, (2.0f * pos.Value.W), (2.0f * pos.Value.H));
         bool scene_busy = context.Graphics.IsSceneActive();

         // Viewport.
         srv_view = null;
         if(scene_busy == false)
         {
            srv_view = context.Graphics.GetViewport();
         }

         // Set the drawing area.
         Engine.Dimension dim;
         Microsoft.Xna.Framework.Graphics.Viewport viewport;
         float fViewport_x, fViewport_y, fViewport_w, fViewport_h;
         float fScale_w, fScale_h;
         // Inside an active scene the draw area is pushed onto the graphics stack. Otherwise the
         // viewport is set directly and must be restored after drawing, which the code below does.
         if(scene_busy == true)
         {
            context.Graphics.PushDrawArea(ref drawArea);
         }
         else
         {
            // Translate and scale logical dimensions to screen ones.
            fViewport_x = drawArea.X * context.Display.Scale.X;
            fViewport_y = drawArea.Y * context.Display.Scale.Y;
            fViewport_w = drawArea.W * context.Display.Scale.X;
            fViewport_h = drawArea.H * context.Display.Scale.Y;
            viewport = srv_view.Value;
            // Converts logical draw-area units to pixels. The draw area is first scaled by the
            // display scale, then by the ratio of the viewport size to the logical size.
            fScale_w = (float)viewport.Width / context.Display.GetLogicalSize().W;
            viewport = srv_view.Value;
            fScale_h = (float)viewport.Height / context.Display.GetLogicalSize().H;
            viewport = srv_view.Value;
            dim.X = viewport.X + fViewport_x * fScale_w;
            viewport = srv_view.Value;
            dim.Y = viewport.Y + fViewport_y * fScale_h;
            dim.W = fViewport_w * fScale_w;
            dim.H = fViewport_h * fScale_h;
            context.Graphics.SetViewport(ref dim);
         }

         // Build the picture's matrix.
         fViewport_x = pos.Value.W / 2.0f;
         fViewport_y = pos.Value.H / 2.0f;
         // Y is negated because the 0..1 space grows downward while -1..1 space grows upward. The
         // translation targets the picture's center, so rotation happens about that center.
         scr_xml_mat = Microsoft.Xna.Framework.Matrix.CreateTranslation(pos.Value.X + fViewport_x, -(pos.Value.Y + fViewport_y), 0);
         pos_xml_mat = Microsoft.Xna.Framework.Matrix.CreateScale(pos.Value.W, pos.Value.H, 1);
         if(rotate.Enabled == true)
         {
            // Do any rotating of the picture here.
            Microsoft.Xna.Framework.Matrix rot_mat = Microsoft.Xna.Framework.Matrix.CreateRotationZ(-rot_val.Angle * (float)(Math.PI / 180.0f));
            scr_xml_mat = Microsoft.Xna.Framework.Matrix.Multiply(scr_xml_mat, rot_mat);
         }
         scr_xml_mat = Microsoft.Xna.Framework.Matrix.Multiply(scr_xml_mat, pos_xml_mat);

         // Draw the picture.
         context.Graphics.PushMatrix();
         context.Graphics.MultiplyMatrix(ref scr_xml_mat);
         context.Graphics.SetLighting(false);
         // The picture is drawn as a unit square centered on the origin, and the matrix then
         // scales, rotates and moves it into place.
         graphic.SetScaledBoundsRect(-0.5f, -0.5f, 1.0f, 1.0f);
         graphic.Draw();
         context.Graphics.RestoreLighting();
         context.Graphics.PopMatrix();

         // Restore drawing area.
         if(scene_busy == true)
         {
            context.Graphics.PopDrawArea();
         }
         else
         {
            Common.ContentLoader gfx = context.Graphics;
            viewport = srv_view.Value;
            gfx.SetViewport(ref viewport);
         }

         // Reset alpha blending.
         if(alpha2.BlendType > 0)
         {
            context.Graphics.ResetBlendMode();
         }
      }


      /// <summary>
      /// This writes the default log entry.
      /// </summary>
      /// <param name="setNum"> This is not used. </param>
      /// <param name="stageNum"> This is not used. </param>
      public void WriteDefaultLog(int setNum = -1, sbyte stageNum = -1)
      {
         Common.Log.DBG_Default(null);
      }
      #endregion
      #region Release
      /// <summary>
      /// This functions to free all graphics and clear the picture class.
      /// </summary>
      public void Release()
      {
         DisposeGraphics();
         ClearAll();
         basePath = null;
      }


      /// <summary>
      /// This is the destructor for the picture class, which releases everything.
      /// </summary>
      ~PictureSheet()
      {
         // The finalizer runs Release, which frees any loaded textures and clears the lists when
         // the object is collected.
         Release();
      }
      #endregion
      #region Internal classes.
      /// <summary>
      /// This holds a texture used by the pictures.
      /// </summary>
      public class TextureSource
      {
         public string Folder;                  // Path for the texture file.
         public string FileName;                // Filename for the texture.
         public ManagedTexture Picture;         // The loaded graphic.
      }

      /// <summary>
      /// This holds the area state for a stage.
      /// </summary>
      public class AreaState
      {
         public float Phase;                                      // Area: current transition position (0-1).
         public sbyte Direction;                                  // Area: -1 = going down, 1 = going up.
         public Engine.Dimension Area;                            // Area: the current position.
         public Microsoft.Xna.Framework.Vector2 Offset;           // Area: random position.
      }

      /// <summary>
      /// This holds the rotation state for a stage.
      /// </summary>
      public class RotationState
      {
         public float Angle;                          // Rotation: current rotation.
         public float Progress;                       // Rotation: progress between the angles.
         public sbyte Direction;                      // Rotation: -1 = going down, 1 = going up.
      }

      /// <summary>
      /// This holds the timing state for a stage.
      /// </summary>
      public class TransitionTimes
      {
         public float ThrobLevel;                                 // Alpha: current throb level.
         public float AlphaPhase;                                 // Alpha: current throb phase.
         public float[] TotalTimes = new float[2];                // Alpha: total stage times.
         public float[] FadeInTimes = new float[2];               // Alpha: fade-in times.
         public float[] HoldTimes = new float[2];                 // Alpha: hold times.
         public float[] FadeOutTimes = new float[2];              // Alpha: fade-out times.
         public float[] RestTimes = new float[2];                 // Alpha: rest times.
      }

      /// <summary>
      /// This holds the texture coordinate state for a stage.
      /// </summary>
      public class TexCoordsState
      {
         public Engine.TexCoords TexCoords;                       // Tex coords: current texture coordinates.
      }

      /// <summary>
      /// This holds all the internal state for a stage.
      /// </summary>
      public class StageState
      {
         public AreaState Area = new AreaState();
         public RotationState Rotation = new RotationState();
         public TransitionTimes Times = new TransitionTimes();
         public TexCoordsState TexCoords = new TexCoordsState();
      }

      /// <summary>
      /// This holds the area transition settings for a stage.
      /// </summary>
      public class TransitionSettings
      {
         public Engine.Dimension StartArea;                       // Area: start position and size.
         public TransitionType Type;                              // Area: type of transition.
         public float Speed;                                      // Area: transition speed.
         public float SpeedScale;                                 // Area: transition speed multiplier.
         public Engine.Dimension EndArea;                         // Area: end position and size.
         public Engine.Dimension RandomArea;                      // Area: area for random positions.
      }

      /// <summary>
      /// This holds the rotation settings for a stage.
      /// </summary>
      public class RotationSettings
      {
         public bool Enabled;                                  // Rotation: use rotation or not.
         public sbyte Mode;                                    // Rotation: type of rotation.
         public float StartAngle;                              // Rotation: beginning angle.
         public float EndAngle;                                // Rotation: end angle.
         public float Speed;                                   // Rotation: rotation speed.
         public float SpeedScale;                              // Rotation: rotation speed multiplier.
      }

      /// <summary>
      /// This holds the alpha settings for a stage.
      /// </summary>
      public class AlphaSettings
      {
         public bool Show2;                                    // Show this stage's picture.
         public float FadeIn;                                  // Time: fading in.
         public float Hold;                                    // Time: fading out before the rest time.
         public float FadeOut;                                 // Time: shown.
         public float Rest;                                    // Time: hidden at the end of the stage.
         public float Level;                                   // Maximum alpha level.
         public sbyte BlendType;                               // Blend type (0 = none).
         public bool ThrobOn;                                  // If true, throb the alpha.
         public float ThrobMinLevel;                           // Minimum throb alpha level.
         public float ThrobSpeed;                              // Throb speed.
         public float ThrobMult;                               // Throb speed multiplier.
      }

      /// <summary>
      /// This holds the texture coordinate settings for a stage.
      /// </summary>
      public class TexCoordSettings
      {
         public Engine.TexCoords InitialCoords;                           // Tex coords: initial coordinates.
         public bool UseDefault;                                          // Tex coords: use default coordinates with tiling.
         public Engine.TexCoords Coords;                                  // Tex coords: texture coordinates.
         public Microsoft.Xna.Framework.Vector2 Tile;                     // Tex coords: tiling values.
         public bool Move;                                                // Tex coords: turns movement on/off.
         public Microsoft.Xna.Framework.Vector2 MoveSpeed;                // Tex coords: movement speed.
      }

      /// <summary>
      /// This is the stage structure of a picture-set.
      /// </summary>
      public class Stage
      {
         public sbyte CheckValue;                          // Check value of a valid stage.
         public int TexNum2;                               // Texture number to use.
         public bool LockArea;                             // Use the first stage's area.
         public bool LockRotation;                         // Use the first stage's rotation.
         public bool LockAlpha;                            // Use the first stage's alpha.
         public bool LockTexCoords;                        // Use the first stage's tex coords.
         public TransitionSettings Transition = new TransitionSettings();
         public RotationSettings Rotation = new RotationSettings();
         public AlphaSettings Alpha = new AlphaSettings();
         public TexCoordSettings TexCoords = new TexCoordSettings();
         public StageState State = new StageState();
      }

      /// <summary>
      /// This holds the drawing cursor for one picture-set.
      /// </summary>
      public class SetCursor
      {
         public int StageIndex;                             // Which stage we're drawing.
         public double LastChangeTime;                      // Time stamp when the current stage started.
         public sbyte ChannelIndex;                         // Timing channel.
      }

      /// <summary>
      /// This holds a picture-set.
      /// </summary>
      public class PictureSet
      {
         public sbyte Marker;                                        // Check value of a valid set.
         public string Title;                                        // Set title.
         public List<Stage> Stages = new List<Stage>();              // Set stages.
         public SetCursor Cursor = new SetCursor();                  // Set drawing cursor.
      }


      // Type of area transition.
      public enum TransitionType
      {
         None = 0,
         Repeat = 1,
         Linear = 2,
         Sine = 3,
         Random = 4,
      };
      #endregion
      #region ttx file structures
      /// <summary>
      /// This is the master file structure.
      /// </summary>
      private class FileData
      {
         [Newtonsoft.Json.JsonProperty("Draw Area")]
         public float[] DrawArea;

         public FileDataTexture[] Textures;

         public FilePictureSet[] Sets;

         public FilePictureSetStage[] Layers;
      }


      /// <summary>
      /// This holds the JSON structure for a texture.
      /// </summary>
      private class FileDataTexture
      {
         public int Number;

         public string Path;

         public string Filename;
      }


      /// <summary>
      /// This holds the JSON structure for a picture-set.
      /// </summary>
      private class FilePictureSet
      {
         public string Name;

         public FilePictureSetStage[] Stages;
      }


      /// <summary>
      /// This holds the JSON structure for a stage.
      /// </summary>
      private class FilePictureSetStage
      {
         public int Number;

         public int TexNum;

         public sbyte[] Locks;

         [Newtonsoft.Json.JsonProperty("Main Area")]
         public float[] MainArea;

         [Newtonsoft.Json.JsonProperty("Trans Type")]
         public sbyte TransType;

         [Newtonsoft.Json.JsonProperty("Trans Speeds")]
         public float[] TransSpeeds;

         [Newtonsoft.Json.JsonProperty("Trans End Area")]
         public float[] TransEndArea;

         [Newtonsoft.Json.JsonProperty("Trans Random Area")]
         public float[] TransRandomArea;

         public sbyte[] RotFlags;

         public float[] RotValues;

         public sbyte Show;

         [Newtonsoft.Json.JsonProperty("Alpha Level")]
         public float AlphaLevel;

         [Newtonsoft.Json.JsonProperty("Alpha Blend Type")]
         public sbyte AlphaBlendType;

         [Newtonsoft.Json.JsonProperty("Alpha Times")]
         public float[] AlphaTimes;

         [Newtonsoft.Json.JsonProperty("Alpha Throb On")]
         public sbyte AlphaThrobOn;

         [Newtonsoft.Json.JsonProperty("Alpha Throb Min Level")]
         public float AlphaThrobMinLevel;

         [Newtonsoft.Json.JsonProperty("Alpha Throb Speed")]
         public float AlphaThrobSpeed;

         [Newtonsoft.Json.JsonProperty("Alpha Throb Mult")]
         public float AlphaThrobMult;

         [Newtonsoft.Json.JsonProperty("TC Default")]
         public sbyte TCDefault;

         [Newtonsoft.Json.JsonProperty("TC TC")]
         public float[] TCTC;

         [Newtonsoft.Json.JsonProperty("TC Tile")]
         public float[] TCTile;

         [Newtonsoft.Json.JsonProperty("TC Move")]
         public sbyte TCMove;

         [Newtonsoft.Json.JsonProperty("TC Speed")]
         public float[] TCSpeed;

         public string Name;
      }
      #endregion
   }
}
