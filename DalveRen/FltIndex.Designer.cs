namespace DalveRen {
    
    
    public enum FltIndex {
        CNC = 1,
        DXF = 2,
        ATS = 3,
        DXT = 4,
        TSNEST = 5,
    }
}
