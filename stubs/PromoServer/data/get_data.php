{"version":"4","rewardrate":"1","apps":[
 {"package":"com.factory.bubblepop","installpriority":"5","cppriority":"9"},
 {"package":"com.factory.blockblast","installpriority":"3","cppriority":"7"},
 {"package":"com.factory.matchthree","installpriority":"2","cppriority":"7"},
 {"package":"com.factory.brickshooter","installpriority":"4","cppriority":"8"},
 {"package":"com.factory.jewels","installpriority":"1","cppriority":"9"}]}
