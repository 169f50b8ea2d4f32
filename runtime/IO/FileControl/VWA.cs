using System;

namespace Pelvitia.COBOL.Runtime.IO.FileControl
{
  /// <summary>
  /// VWA クラス<br />
  /// VWA に対応するクラス。
  /// </summary>
  internal class VWA
  {
    // VWA ID
    /// <summary>指標0</summary>
    internal readonly char vw0vwa1 = 'V';
    /// <summary>指標0</summary>
    internal readonly char vw0vwa2 = 'W';
    /// <summary>指標0</summary>
    internal readonly char vw0vwa3 = 'A';

    /// <summary>指標1</summary>
    internal FWAcom vw1fwaa;        // ポインタ FWA
    /// <summary>指標1</summary>
    internal Int32 vw1fwano;        // ポインタ FWA の個数
    /// <summary>指標1</summary>
    internal Byte vw1flsys;          // 資源制御情報
    /// <summary>指標1</summary>
    internal Byte vw1flvl = 0;            // VWA 使用レベル

    /// <summary>指標6</summary>
    internal Byte vw6fmacc;           // access mode
    /// <summary>指標6</summary>
    internal UInt32 vw6fmpol;          // program run-time option
    /// <summary>指標6</summary>
    internal UInt32 vw6fmsbk;          // exec instruction option special correction
    /// <summary>指標6</summary>
    internal UInt32 vw6fmrbk;          // exec instruction option special correction
    /// <summary>指標6</summary>
    internal UInt32 vw6fmibk;          // indicate flag backup
    /// <summary>指標6</summary>
    internal Byte[] vw6fmmsg = new byte[2947];    // import message

  }
}
