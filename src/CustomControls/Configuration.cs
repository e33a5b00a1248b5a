/*
 * Fixed layout sizes used by the diagram view and its helpers. Each item is 50 by 50, levels sit
 * 80 apart vertically, items in one level sit 120 apart horizontally, and arrow dots are 10 by 10.
 */
namespace ILClassDiagram
{
    public static class Configuration
    {
        public static double WIDTH
        {
            get
            {
                return 50;
            }
        }

        public static double HEIGTH
        {
            get
            {

                return 50;
            }
        }

        public static int RIGHT_MARGIN
        {
            get
            {
                return 120;
            }
        }

        public static int MARGIN
        {
            get
            {
                return 80;
            }
        }

        public static int ARROW_WIDTH
        {
            get
            {
                return 10;
            }
        }

        public static int ARROW_HEIGHT
        {
            get
            {
                return 10;
            }
        }
    }
}
