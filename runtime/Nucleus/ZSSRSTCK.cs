/*
 * Plain mutable holders for comparison work: a descriptor of the compared data and where its key
 * sits, signed comparison results, and four-byte scratch buffers for binary operands, with no
 * logic beyond setting fields.
 */
namespace Pelvitia.COBOL.Runtime.Nucleus {

    public class ComparisonInfo {
        internal uint Attribute;            //ｺﾝﾊﾟﾚｰｼｮﾝ情報属性
        internal uint KeyDisplace;          //比較ｷｰﾃﾞｰﾀの先頭相対位置
        internal int KeyInfo;               //ｷｰﾃﾞｰﾀ情報ﾃｰﾌﾞﾙのｴﾝﾄﾘｰ番号
        internal Pelvitia.COBOL.COBOLData ComparisonData;       //比較対象ﾃﾞｰﾀのﾃﾞｰﾀ記述子

        //constructor
        public ComparisonInfo() {
            Attribute = 0;
            KeyDisplace = 0;
            KeyInfo = 0;
            ComparisonData = default(Pelvitia.COBOL.COBOLData);
        }

        /// <summary>
        /// Overwrites every field positionally (zaitem1 to Attribute, zaitem2 to KeyDisplace,
        /// zaitem3 to KeyInfo), so one instance can be reused between comparisons.
        /// </summary>
        public void SetInitdata(uint zaitem1, uint zaitem2, int zaitem3, Pelvitia.COBOL.COBOLData zadata) {
            Attribute = zaitem1;
            KeyDisplace = zaitem2;
            KeyInfo = zaitem3;
            ComparisonData = zadata;
        }
    }

    /// <summary>
    /// No constructor, so every field starts at zero until set.
    /// </summary>
    internal class ZSSRSTCK {
        internal int zscompar;              // 符号付接頭部比較結果
        internal int zsprcomp;              // 符号付節単位比較結果
        internal int zscnvret;              // byteSwap関数の戻り値
        internal byte zsyodr;               // 節単位右側反転比較フラグ
    }

    internal class BinaryCompArea {
        internal int zskkbin1;
        internal uint znkkbin1;
        internal byte[] ztkkbin1;
        internal uint zskkbin2;
        internal byte[] ztkkbin2;
        internal int zskcbin1;
        internal uint znkcbin1;
        internal byte[] ztkcbin1;
        internal uint zskcbin2;
        internal byte[] ztkcbin2;

        /// <summary>
        /// Each buffer holds four bytes, the size of one int or uint field here.
        /// </summary>
        internal BinaryCompArea() {
            ztkkbin1 = new byte[4];
            ztkkbin2 = new byte[4];
            ztkcbin1 = new byte[4];
            ztkcbin2 = new byte[4];
        }
    }
}
