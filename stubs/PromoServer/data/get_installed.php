[["1","2","com.factory.matchthree"]]
