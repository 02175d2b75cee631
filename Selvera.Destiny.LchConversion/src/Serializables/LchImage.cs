/*
 * Holds a named image as a header plus a stack of baked color objects and writes them to a binary
 * stream. InstallObject numbers each object and grows the header's start point and size to cover
 * it. WriteToStream first rebases every object's offsets on the image start, then writes the
 * header and the objects, last installed first.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace Selvera.Destiny.LchConversion.Serializables
{
  public class LchImage
  {
    public LchImageHeader Header { get; internal set; }

    // A stack of LchObject objects
		public Stack<LchObject> Objects { get; internal set; }

		#region Constructors
		public static LchImage Create(String name)
		{
			return new LchImage(name);
		}

    public LchImage Copy()
    {
      var image = new LchImage()
      {
        Header = Header.Copy()
      };
      image.Header.ObjectCount = 0;
      // InstallObject below increments both counters once per object, so rewinding the id counter
      // by the object count makes the copies receive the same ids, in the same order, as the
      // originals.
      image.Header.NextObjectId -= Header.ObjectCount;

      // the stack enumerates the last installed object first
      foreach (var obj in Objects.Reverse()) {
        image.InstallObject(obj.Copy());
      }
      return image;
    }


		private LchImage()
		{
			Objects = new Stack<LchObject>();
		}

		internal LchImage(String name)
		{
			Header = new LchImageHeader() {
				ImageName = new LchString(name),
				ObjectCount = 0,
				NextObjectId = 1,
				ImageWidth = 0,
				ImageHeight = 0,
				StartX = 0,
				StartY = 0
			};

			Objects = new Stack<LchObject>();
		}
		#endregion

		#region Writing to streams
		public void WriteToStream(Stream stream)
		{
			// The offsets are rebased only once, because a second subtraction would shift them
			// again; writing the image a second time reuses the first result.
			if (!_areOffsetsFixed) {
				FixObjectOffsets();
      }
			
			// Disposing the writer also closes the stream passed in.
			using (var writer = new BinaryWriter(stream)) {
				Header.Serialize(writer);
				foreach (var obj in Objects) {
					obj.Serialize(writer);
				}
			}
		}
		#endregion

		#region OBJECT OFFSETS must be relative to the StartX, StartY of the LchImage
		private bool _areOffsetsFixed = false;
		private void FixObjectOffsets()
		{
			foreach (var obj in Objects) {
				obj.Header.XOffset -= (UInt16)Header.StartX;
				obj.Header.YOffset -= (UInt16)Header.StartY;
			}
			_areOffsetsFixed = true;
		}
		#endregion

		private UInt32 _currentMinX = UInt32.MaxValue;
		private UInt32 _currentMinY = UInt32.MaxValue;

		#region Installing Objects
		public void InstallObject(LchObject obj)
		{
			obj.Header.ObjectId = Header.NextObjectId++;
			obj.Header.NextObject = null;
      Header.ObjectCount += 1;
			Objects.Push(obj);

			// Adjust the ImageHeader.
			_currentMinX = Math.Min(_currentMinX, obj.Header.XOffset);
			_currentMinY = Math.Min(_currentMinY, obj.Header.YOffset);
			Header.StartX = _currentMinX;
			Header.StartY = _currentMinY;

			// Example: an object at XOffset 10 with width 5 gives StartX 10 and width 5; a second
			// object at XOffset 20 with width 5 widens the image to 20 + 5 - 10 = 15.
			Header.ImageWidth = Math.Max(Header.ImageWidth, (UInt16)(obj.Header.Width + obj.Header.XOffset - _currentMinX));
			Header.ImageHeight = Math.Max(Header.ImageHeight, (UInt16)(obj.Header.Height + obj.Header.YOffset - _currentMinY));
    }
		#endregion
	}
}
