// Stands in for the Google Play billing plug-in's purchase and product records (GooglePurchase, GoogleSkuInfo).
public class GooglePurchase { public string productId, packageName; }
public class GoogleSkuInfo { public string productId, price; }
