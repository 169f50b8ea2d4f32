/*
 * Reserves and releases runtime memory through a shared pointer manager, passing addresses in a
 * caller's 4-byte field. Alloc writes the new block's address into that field low byte first. Free
 * reads the four bytes back in the same order and hands that address to the manager.
 */
namespace Pelvitia.COBOL.Runtime.Subroutine
{
  /// <summary>
  /// This class provides the API to allocate and free COBOL memory.
  /// </summary>
  public sealed class MemoryAllocator
  {
    /// <summary>
    /// The private constructor stops instances from being made, so callers use only the static
    /// methods.
    /// </summary>
    private MemoryAllocator()
    {
			// nothing to do
    }

    /// <summary>
    /// The function will get n bytes from heap area and point it by 'hPointer' that the first argument passed in.
    /// </summary>
    /// <param name="hPointer"> the param which save 32 bit address.</param> 
    /// <param name="iSize">the size which need to allocate.</param> 
    /// <returns>if it run succeeded then return 0, else return 1.</returns>
    public static int Alloc(
 [COBOLData("{;87;;4;;11}")]
 COBOL.COBOLData hPointer
, int iSize)
    {
      uint uiAddress = 0;
      int iOffset = 0;
      int iLength = 0;
      byte[] bStorage = null;

      bStorage = hPointer.Block;
      iOffset = hPointer.Offset;
      iLength = hPointer.Length;
      
      uiAddress = Runtime.OmeLib.hPointerManager.NewCOBOLBytes(iSize);

      // A zero address means no block was reserved, so the method returns 1 and leaves the pointer
      // field unchanged.
      if (uiAddress == 0)
      {
        return 1;
      }
      else
      {
        // The bytes are stored low first, so address 0x12345678 becomes 78 56 34 12 from iOffset
        // onward.
        bStorage[iOffset] = (byte)uiAddress;
        bStorage[iOffset + 1] = (byte)(uiAddress >> 8);
        bStorage[iOffset + 2] = (byte)(uiAddress >> 16);
        bStorage[iOffset + 3] = (byte)(uiAddress >> 24);

        return 0;
      }
    }

    /// <summary>
    /// The function will free the heap area pointed by 'hPointer' that the first argument passed in.
    /// </summary>
    /// <param name="hPointer"> the param which save 32 bit address.</param> 
    /// <returns>if it run succeeded then return 0, else return 1.</returns>
    public static int Free(
 [COBOLData("{;87;;4;;11}")]
 COBOL.COBOLData hPointer
  )
    {
      uint uiAddress = 0; 
      int iOffset = 0;
      int iLength = 0;
      byte[] bStorage = null;
      bool bSucceeded = false;

      bStorage = hPointer.Block;
      iOffset = hPointer.Offset;
      iLength = hPointer.Length;

      // The address is rebuilt in the order Alloc wrote it, so a field filled by Alloc gives back
      // the same address.
      uiAddress = bStorage[iOffset] + ((uint)bStorage[iOffset + 1] << 8)
        + ((uint)bStorage[iOffset + 2] << 16) + ((uint)(bStorage[iOffset + 3]) << 24);

      bSucceeded = Runtime.OmeLib.hPointerManager.DeleteCOBOLBytes(uiAddress);

      // Any refusal from the manager is reported as 1.
      if (!bSucceeded)
      {
        return 1;
      }
      else
      {
        return 0;
      }
    }
  }
}
