using System;

namespace PRIRALIA.DataModel.DataStructure
{
    ///<summary>
    /// Describes a shape in an FWIO Special Punch [Die] Station immaterial of 
    /// whether the shape forms part of the spunch or sdie
    /// </summary>
    public class CGeometryClass
    {
        private Int32 m_ctype = 0;
        /// <summary>
        /// These two fields are only reset in the constructor; nothing else in this class reads
        /// them.
        /// </summary>
        private Int32 m_urelative = 0;
        private Int32 m_iflags = 0;
        private Single m_foriginX = 0.0F;
        private Single m_foriginY = 0.0F;
        /// <summary>
        /// Nine slots, though the reader only fills the first four; any index outside 0 to 8
        /// throws.
        /// </summary>
        private Single[] m_fParm;
        // Special Tool Information Data
        private Single stationSize;
        private Single toolSize;
        private Single dimX;
        private Single dimY;
        private Single dimZ;
        private Single a1;
        private Single a2;
        private Single a3;
        private Single a4;
        private Single a5;
        private Single a6;
        private Single d1;
        private Single d2;
        private Single d3;
        private Single d4;
        private Single d5;
        private Single d6;
        private Single deadZoneX;
        private Single deadZoneY;
        //Description file name
        private String flag = "";

        public CGeometryClass()
        {
            m_cType = 0;
            m_uRelative = 0;
            m_iFlags = 0;
            m_fOriginX = 0f;
            m_fOriginY = 0f;
            // A new float array already holds zeros, so the loop below changes nothing.
            m_fParm = new float[9]; //initializes all elements to 0f
            for (int j = 0; j < 9; j++)
            {
                m_fParm[j] = 0F;
            }
        }

        #region Public properties ------------------------
        /// <summary>
        /// The shape type code is taken as-is from the native GetShapeAt call.
        /// </summary>
        public Int32 m_cType
        {
            get
            {
                return m_ctype;
            }
            set
            {
                m_ctype = value;
            }
        }
        public Int32 m_uRelative // kept hear to keep the file reader happy
        {
            get
            {
                return m_urelative;
            }
            set
            {
                m_urelative = value;
            }
        }
        public Int32 m_iFlags
        {
            get
            {
                return m_iflags;
            }
            set
            {
                m_iflags = value;
            }
        }
        /// <summary>
        /// The origin is stored as supplied and is not added to the parameters, so any shift must
        /// happen wherever the values are used.
        /// </summary>
        public Single m_fOriginX
        {
            get
            {
                return m_foriginX;
            }
            set
            {
                m_foriginX = value;
            }
        }
        public Single m_fOriginY
        {
            get
            {
                return m_foriginY;
            }
            set
            {
                m_foriginY = value;
            }
        }
        /// <summary>
        /// Array of parameters defining the shape.
        ///for PARMS  1-4=arc Q1-Q4 
        /// 1=arc to circle 2=Circle 3=arc to line 4=Fillet
        /// 1-8=start x,y, start tangent, end x,y, end tangent, sweep angle
        ///5=Line
        ///6-End x y start tangent - 1,0,0
        /// 7=Circle x y dia
        ///8=Chamfer x y size
        /// </summary>
        public Single this[int index]
        {
            get
            {
                return m_fParm[index];
            }
            set
            {
                m_fParm[index] = value;
            }
        }
        /// <summary>
        /// Special Tool Station Size property.
        /// </summary>
        public Single StationSize
        {
            get
            {
                return this.stationSize;
            }
            set
            {
                this.stationSize = value;
            }
        }
        /// <summary>
        /// Special Tool Size property.
        /// </summary>
        public Single ToolSize
        {
            get
            {
                return this.toolSize;
            }
            set
            {
                this.toolSize = value;
            }
        }
        /// <summary>
        /// Special Tool Dimension X property.
        /// </summary>
        public Single DimX
        {
            get
            {
                return this.dimX;
            }
            set
            {
                this.dimX = value;
            }
        }
        /// <summary>
        /// Special Tool Dimension Y property.
        /// </summary>
        public Single DimY
        {
            get
            {
                return this.dimY;
            }
            set
            {
                this.dimY = value;
            }
        }
        /// <summary>
        /// Special Tool Dimension Z property.
        /// </summary>
        public Single DimZ
        {
            get
            {
                return this.dimZ;
            }
            set
            {
                this.dimZ = value;
            }
        }
        /// <summary>
        /// Special Tool Angle 1 property.
        /// </summary>
        public Single A1
        {
            get
            {
                return this.a1;
            }
            set
            {
                this.a1 = value;
            }
        }
        /// <summary>
        /// Special Tool Angle 2 property.
        /// </summary>
        public Single A2
        {
            get
            {
                return this.a2;
            }
            set
            {
                this.a2 = value;
            }
        }
        /// <summary>
        /// Special Tool Angle 3 property.
        /// </summary>
        public Single A3
        {
            get
            {
                return this.a3;
            }
            set
            {
                this.a3 = value;
            }
        }
        /// <summary>
        /// Special Tool Angle 4 property.
        /// </summary>
        public Single A4
        {
            get
            {
                return this.a4;
            }
            set
            {
                this.a4 = value;
            }
        }
        /// <summary>
        /// Special Tool Angle 5 property.
        /// </summary>
        public Single A5
        {
            get
            {
                return this.a5;
            }
            set
            {
                this.a5 = value;
            }
        }
        /// <summary>
        /// Special Tool Angle 6 property.
        /// </summary>
        public Single A6
        {
            get
            {
                return this.a6;
            }
            set
            {
                this.a6 = value;
            }
        }
        /// <summary>
        /// Special Die Clearance 1 property.
        /// </summary>
        public Single D1
        {
            get
            {
                return this.d1;
            }
            set
            {
                this.d1 = value;
            }
        }
        /// <summary>
        /// Special Die Clearance 2 property.
        /// </summary>
        public Single D2
        {
            get
            {
                return this.d2;
            }
            set
            {
                this.d2 = value;
            }
        }
        /// <summary>
        /// Special Die Clearance 3 property.
        /// </summary>
        public Single D3
        {
            get
            {
                return this.d3;
            }
            set
            {
                this.d3 = value;
            }
        }
        /// <summary>
        /// Special Die Clearance 4 property.
        /// </summary>
        public Single D4
        {
            get
            {
                return this.d4;
            }
            set
            {
                this.d4 = value;
            }
        }
        /// <summary>
        /// Special Die Clearance 5 property.
        /// </summary>
        public Single D5
        {
            get
            {
                return this.d5;
            }
            set
            {
                this.d5 = value;
            }
        }
        /// <summary>
        /// Special Die Clearance 6 property.
        /// </summary>
        public Single D6
        {
            get
            {
                return this.d6;
            }
            set
            {
                this.d6 = value;
            }
        }
        /// <summary>
        /// Special Tool DeadZoneX property.
        /// </summary>
        public Single DeadZoneX
        {
            get
            {
                return this.deadZoneX;
            }
            set
            {
                this.deadZoneX = value;
            }
        }
        /// <summary>
        /// Specials Tool DeadZoneY property.
        /// </summary>
        public Single DeadZoneY
        {
            get
            {
                return this.deadZoneY;
            }
            set
            {
                this.deadZoneY = value;
            }
        }
        #endregion
    }//End of CGeometryClass
}//End of namespace
