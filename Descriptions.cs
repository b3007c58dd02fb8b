/*
 * Holds the character list and loads avatar description bytes for a level from text files shipped
 * with the title. A level index picks a character, and that character's file name plus .txt is
 * read one decimal byte per line into a fixed 1021-byte buffer.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace Avatar_Showdown
{
    struct Character
    {
        public Texture2D Icon;
        public String FileName;

        public Character(Texture2D texture, String fileName)
        {
            Icon = texture;
            FileName = fileName;
        }
    }

    static class Descriptions
    {
        public static List<Character> Characters;
        public static byte[] getProto()
        {
            //create dummy Avatar description in case we need it
            byte[] desc = new byte[1021];
            return desc;

        }

        /// <summary>
        /// Characters must be filled and level must be a valid index; the return value is always
        /// 0.3 and message is always empty.
        /// </summary>
        public static double GetSuperStar(int level, out byte[] description, out string message)
        {
            double dup = 0.3;
            message = "";
            String fileName = "";


            fileName = Characters[level].FileName;
            fileName += ".txt";
            description = LoadDescription(fileName);

            return dup;
        }

        public static byte[] LoadDescription(String assetName)
        {

            byte[] desc = new byte[1021];
            //filename should be full path name, meaning include directory name
            assetName = Path.Combine("descriptions", assetName);
            string path = Path.Combine(Microsoft.Xna.Framework.Storage.StorageContainer.TitleLocation, assetName);

            StreamReader stream = new StreamReader(path);

            string line;
            int ctr = 0;
            while ((line = stream.ReadLine()) != null)
            {
                // Each line must be a whole number from 0 to 255 or Byte.Parse throws; a 1022nd
                // line throws on the index, and fewer than 1021 lines leave the rest of the buffer
                // zero.
                desc[ctr] = Byte.Parse(line);
                ctr++;
            }


            // This closes the reader. 
            stream.Close();


            return desc;
        }
        public static List<int> NotAngryLevels = new List<int>();

    }
}
